/// <summary>
/// A view managed by SpViewMgr; every view is also an SpViewBase.
/// </summary>
public interface SpIVIew
{
	int ViewId { get; }
	void Show(object obj);
	void Update(object data);
}
