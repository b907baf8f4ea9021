/*
 * A bare JointRaw row that SubLinesCreate fills by appending straight to JoinRaws rather than
 * through AddJoinn.
 */
using IceTray;
using IceTray.Files;
using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Joint.Table;



namespace IceTray.Raws.Joint.Table {
internal class ImageLine : JointRaw {

	public void ImageAddJoin(RawBar rw) {
		JoinRaws.Add(rw);
	}
}
}
