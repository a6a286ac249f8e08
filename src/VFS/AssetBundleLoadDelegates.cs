namespace VFS
{
	public delegate void AssetBundleLoadComplete();
	/// <summary>
	/// progress runs from 0 to 1. The loader treats 1 or more as the end of a batch.
	/// </summary>
	public delegate void AssetBundleLoadProgress(float progress);
}
