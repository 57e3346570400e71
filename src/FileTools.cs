/*
 * Keeps a text file of lines under the persistent data path and shows those lines as on-screen
 * buttons. On start it appends one line, creating the file if needed, and echoes the whole file to
 * the log. The GUI pass rereads the file on every call and draws one button per line.
 */
using UnityEngine;
using System;
using System.IO;

public class FileTools : MonoBehaviour
{

    void Start()
    {
        WriteFile(Application.persistentDataPath, "//Level.txt", "1,2,2");
    }

    //写入初始化文件
    public static void WriteFile(string path, string filename, string txt)
    {
        StreamWriter writer;
        FileInfo info = new FileInfo(path + "//" + filename);
        if (!info.Exists)
        {
            writer = info.CreateText();
        }
        else
        {
            writer = info.AppendText();

        }
        writer.WriteLine(txt);
        writer.Close();
        writer.Dispose();

        string[] lines = FileTools.LoadFile(Application.persistentDataPath, "//Level.txt");

        for (int i = 0; i < lines.Length; i++)
        {
            Debug.Log(lines[i]);
        }
    }

    public static void ChangeFile(string path, string filename, int linenumber, string txt)
    {
        string[] lines = File.ReadAllLines(path + "//" + filename);
        // linenumber is 1-based. A value of 0 or one past the end throws.
        lines[linenumber - 1] = txt;
        File.WriteAllLines(path + "//" + filename, lines);
    }

    //读取文件
    public static string[] LoadFile(string path, string name)
    {
        try
        {
            // Opening and closing the file tests whether it can be read. Any failure, such as a
            // missing file, returns null instead of throwing.
            File.OpenText(path + "//" + name).Close();
        }
        catch (Exception)
        {
            return null;
        }

        return File.ReadAllLines(path + "//" + name);
    }

    /// <summary>
    /// OnGUI can run several times per frame and rereads the file each time. Every line gets a
    /// button, one under the other.
    /// </summary>
    void OnGUI()
    {
        string[] lines = LoadFile(Application.persistentDataPath, "//Level.txt");
        for (int z = 0; z < lines.Length; z++)
        {
            Debug.Log(lines[z]);
            if (GUI.Button(new Rect(20, 70 + z * 20, 80, 20), lines[z]))
            {
            }
        }
    }

}
