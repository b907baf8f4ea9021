/*
 * Applies an object to a RawBar: a string becomes its source path and goes to MainWatchChange,
 * another non-null object only logs, and null returns false.
 */
using IceTray.Raws;

namespace IceTray.Datas.Sc
{
static class SourceSet
{
	public static bool RawScSet(RawBar rw, object obj)
	{
		string path = obj as string;
		if (path != null)
		{
			rw.SourcePath = path;
			rw.MainWatchChange(path, true);
			return true;
		}
		object kai = obj;
		if(kai != null)
		{
			IceForm.DebugState("kaishi");
			return true;
		}
		return false;
	}
}//SourceSet
}//namespace
