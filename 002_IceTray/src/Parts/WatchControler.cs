/*
 * A 300 by 200 control that stacks a label, a checkbox and a button at tops 0, 50 and 100 with
 * fixed texts; it wires no events.
 */
using System.Windows.Forms;




namespace IceTray.Parts {
//=======================
internal class WatchControler : Control {

	Label lb = new Label();

	CheckBox cb = new CheckBox();
	
	Button bt = new Button();


	//-------------------


	public WatchControler() {

		Width = 300;
		Height = 200;


		//--------------------

		lb.Parent = this;
		lb.Top = 0;

		//--------------------

		cb.Parent = this;
		cb.Top = 50;

		//--------------------

		bt.Parent = this;
		bt.Top = 100;

		//---------------------
		
		lb.Text = "label";
		
		cb.Text = "Check";

		bt.Text = "button";
	}
}
}
