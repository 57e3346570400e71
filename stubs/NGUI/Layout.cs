// Small working replacement for NGUI 3.x's UIGrid and NGUITools, written from the game's calls.
using UnityEngine;

public class UIGrid : UIWidgetContainer
{
    public enum Arrangement
    {
        Horizontal,
        Vertical,
    }

    public Arrangement arrangement = Arrangement.Horizontal;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    // Cells per line; 0 puts every child on one line.
    public int maxPerLine;
    public bool hideInactive = true;
    // Set to true to lay the children out again in the next Update.
    public bool repositionNow;

    protected void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    // Places the children in child order, cell by cell, from the grid's origin (rows go down).
    public void Reposition()
    {
        int x = 0;
        int y = 0;
        Transform t = transform;
        for (int i = 0; i < t.childCount; i++)
        {
            Transform child = t.GetChild(i);
            if (child == null || (hideInactive && !child.gameObject.activeSelf))
            {
                continue;
            }
            float z = child.localPosition.z;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, -cellHeight * y, z)
                : new Vector3(cellWidth * y, -cellHeight * x, z);
            x++;
            if (maxPerLine > 0 && x >= maxPerLine)
            {
                x = 0;
                y++;
            }
        }
    }
}

public static class NGUITools
{
    static float mSoundVolume = 1f;
    static AudioSource mSource;

    public static float soundVolume
    {
        get { return mSoundVolume; }
        set { mSoundVolume = value; }
    }

    // Instantiates the prefab under parent with local position zero, rotation zero and scale one.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localEulerAngles = Vector3.zero;
            t.localScale = Vector3.one;
        }
        return go;
    }

    // Plays the clip on a shared AudioSource; null when soundVolume is (about) 0 or there is no clip.
    // The engine stand-in's AudioSource has no volume, so a non-zero soundVolume plays at full volume.
    public static AudioSource PlaySound(AudioClip clip)
    {
        if (clip == null || mSoundVolume <= 0.01f)
        {
            return null;
        }
        if (mSource == null)
        {
            GameObject go = new GameObject("NGUI Sound");
            Object.DontDestroyOnLoad(go);
            mSource = go.AddComponent<AudioSource>();
        }
        mSource.clip = clip;
        mSource.Play();
        return mSource;
    }

    internal static float Clamp01(float value)
    {
        return value < 0f ? 0f : (value > 1f ? 1f : value);
    }
}
