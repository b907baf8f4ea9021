/*
 * A fixed-height row that stands for its parent as one block. It borrows the parent's top name,
 * hands clicks and menus to the parent, and draws a cube of the parent in red, filled first when
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using IceTray.Act;
using IceTray.Freeze;

namespace IceTray.Raws.Joint
{
	class CompoLine : RawBar
	{
		#region Compo
		
		public override string HeadName {
			get {
				return Parent.TopName;
			}
		}
		
		/// <summary>
		/// Height stays 20; the setter drops any assigned value.
		/// </summary>
		protected override int CubeH {
			get {
				return 20;
			}
			set {
				// nothing
			}
		}

		public override bool IsParentLenUse { get { return true; } }
		public override bool ReadCount { get { return false; } }

		public CompoLine( RawBar rw )
		{
			Parent = rw;
		}
		
		#endregion
		
		public override void ContentDraw( Graphics g, Rectangle map, Size sp )
		{
			ContentDraw_Compo( g, map, 255 );
		}

		protected void ContentDraw_Compo( Graphics g, Rectangle map, byte alpha )
		{
			ContentDraw_Compo( g, map, alpha, Color.Red );
		}

		protected void ContentDraw_Compo( Graphics g, Rectangle map,
			byte alpha, Color color )
		{
			if ( ReadSelected ) {
				CCDraw.SelectedFill( g, ContRect );
			}

			CCDraw.CubeDraw( g, ContRect, Parent, color, alpha );
		}

		/// <summary>
		/// Selection follows the parent only when the parent exists, is not a ChildTray and is
		/// closed, so a closed group shows the parent's selection on this line.
		/// </summary>
		bool ParentSelectedUse {
			get {
				if ( Parent == null ) return false;
				if ( Parent is ChildTray ) return false;
				if ( Parent.Open ) return false;
				return true;
			}
		}
		public bool ReadSelected {
			get {
				if ( ParentSelectedUse ) return Parent.Selected;
				else return Selected;
			}
		}
		
		/// <summary>
		/// Every point on this line resolves to the parent.
		/// </summary>
		public override RawBar GetOperateRaw( MapPoint p )
		{
			return Parent;
		}
		
		public override void ContMenusAdd( ContextMenuStrip cms, Point p, MenuOption mode )
		{
			Parent.CompoMenusAdd( cms, p.X );
		}
		public override void HeadMenusAdd( ContextMenuStrip cms, int row, MenuOption mode )
		{
			Parent.TopMenusAdd( cms );
		}

		public override void DataCollect(	// 使わないよ！
			int f, int row, List<IceDatas.IceData> Bank, IceDatas.IceImage Data, CollectMode mode )
		{
			throw new Exception();
		}
	}
}
