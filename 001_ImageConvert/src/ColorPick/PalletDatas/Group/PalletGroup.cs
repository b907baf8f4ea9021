/*
 * Keeps named column ranges over a palette strip and updates them as columns are inserted or
 * removed or groups are made from a context menu. PalletGroup is a start and length with an
 * inclusive right end. PalletGroupList finds the group under a column, makes groups sorted and
 * non-overlapping with DoubleCheck, and shifts later groups when a column is added or removed.
 * Menu adds either a create item for the free span around the click or rename and delete items for
 * the clicked group. It uses PaletteTextForm dialogs for names and invalidates the view after a
 * change.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;
using System.Drawing;
using Utility.Forms;

namespace ColorPick.PalletDatas.Group
{
  class PalletGroup
  {
    public int Start;
    public int Len;
    public string Name;
    /// <summary>
    /// Inclusive last column: Start 3 and Len 4 give Right 6.
    /// </summary>
    public int Right { get { return Start + Len - 1; } }
    public PalletGroup(int s, int l, string n)
    {
      Start = s; Len = l; Name = n;
    }
  }
  class PalletGroupList : List<PalletGroup>
  {
    #region Basic

    /// <summary>
    /// Returns the first group whose Start..Right contains x, or null.
    /// </summary>
    public PalletGroup GetActive(int x)
    {
      foreach (var g in this)
      {
        if ((g.Start -1) < x && x < (g.Start + g.Len)) { return g; }
      }
      return null;
    }
    /// <summary>
    /// The first pass sorts by Start and pushes each start to at least 0 and past the previous
    /// start. The second pass, from the last group back, raises Len to at least 1 and trims it so
    /// each group ends before the next one and the last ends by column 999. Example: with (2,5)
    /// then (4,3), the first becomes (2,2), covering 2..3.
    /// </summary>
    public void DoubleCheck()
    {
      this.Sort((a, b) => a.Start - b.Start);
      int later = -1;
      int chkitern;
      foreach (var g in this)
      {
        chkitern = g.Start;
        if (chkitern < 0) { chkitern = 0; }
        if (chkitern < (later + 1)) { chkitern = later + 1; }
        if (g.Start != chkitern) { g.Start = chkitern; }
        later = chkitern;
      }
      later = 1000;
      for (int d = 0; d < this.Count; d++) {
        int i = this.Count - d - 1;
        var g = this[i];
        int s = g.Start;
        int l = g.Len;
        if (l < 1) { l = 1; }
        int right = s + l;
        if ((later - 1) < right) { l = later - s; }
        if (g.Len != l) { g.Len = l; }
        later = s;
      }
    }

    /// <summary>
    /// With left, a group's Start must equal x. Otherwise Right must equal x, or with moreRight the
    /// column just after Right.
    /// </summary>
    public bool IsGroupSide(int x, bool left, bool moreRight = false)
    {
      foreach (var g in this)
      {
        if (left)
        {
          if (g.Start != x) { continue; }
          return true;
        }
        else {
          if(!moreRight)
          {
            if (g.Right != x) { continue; }
            return true;
          }
          else
          {
            if (g.Right + 1 == x) { return true; }
          }
        }
      }
      return false;
    }
    #endregion


    #region Edit
    /// <summary>
    /// The group containing x loses one column, or is removed if it had only one. Then groups
    /// starting after x move one left.
    /// </summary>
    public void SpaceOut(int x)
    {
      var g = this.GetActive(x);
      if (g != null)
      {
        if (g.Len < 2) { this.Remove(g); }
        else { g.Len--; }
      }
      GroupsPush(x, false);
    }
    /// <summary>
    /// A hit already in the list grows by one, and groups starting after it move right. A new hit
    /// becomes a one-column group at x after groups from x onward move right, then DoubleCheck
    /// re-sorts the list. With no hit, only the shift happens.
    /// </summary>
    public void SpaceIn(int x, PalletGroup hit)
    {
      if (hit != null)
      {
        if (this.Contains(hit))
        {
          hit.Len++;
          GroupsPush(hit.Start, true);
        }
        else
        {
          GroupsPush(x - 1, true);
          hit.Start = x;
          hit.Len = 1;
          this.Add(hit);
          this.DoubleCheck();
        }
      }
      else{ GroupsPush(x - 1, true); }
    }
    /// <summary>
    /// Only groups whose Start is strictly greater than x move.
    /// </summary>
    private void GroupsPush(int x, bool vctRight)
    {
      foreach (var g in this)
      {
        if (x < g.Start)
        {
          if(vctRight){ g.Start++; }
          else{ g.Start--; }
        }
      }
    }
    #endregion


    public void Menu(ContextMenuStrip cms, int x, int w, int click, Control view)
    {
      var grp = GetActive(click);
      if (grp == null) { this.Menu_NewCreate(cms, x, w, click, view); }
      else { this.Menu_Operate(cms, grp, view); }
    }
    /// <summary>
    /// free.X is the start and free.Y the width. A width below 1 means no room, so no item is
    /// added.
    /// </summary>
    void Menu_NewCreate(ContextMenuStrip cms, int x, int w, int click, Control view)
    {
      var free = this.FreeSerect(x, w, click);
      if (free.Y < 1) { return; }
      ToolStripMenuItem tsmMake = new ToolStripMenuItem("新規グループ");
      tsmMake.Click += (a, b) =>
      {
        var form = __Create_Form(free.X, free.Y);
        if (form != null)
        {
          this.Add(form);
          DoubleCheck();
          view.Invalidate();
        }
      };
      cms.Items.AddRange(new ToolStripItem[] { tsmMake });
    }
    void Menu_Operate(ContextMenuStrip cms, PalletGroup group, Control view)
    {
      ToolStripMenuItem tsmRename = new ToolStripMenuItem("グループ名変更");
      tsmRename.Click += (a, b) =>
      {
        string t = group.Name;
        if (__NameChange_Form(ref t))
        {
          group.Name = t;
          view.Invalidate();
        }
      };
      ToolStripMenuItem tsmDelete = new ToolStripMenuItem("グループ削除");
      tsmDelete.Click += (a, b) => { this.Remove(group); view.Invalidate(); };
      cms.Items.AddRange(new ToolStripItem[] { tsmRename, tsmDelete });
    }


    /// <summary>
    /// Treats list order as left to right, which DoubleCheck's sort gives. The span runs from just
    /// after the preceding group (or column 0) to just before the next group (or click + 100),
    /// clipped to selectX..selectX + w - 1. Example: groups (0,3) and (10,2), selectX 2, w 6, click
    /// 5 give Point(3, 5).
    /// </summary>
    private Point FreeSerect(int selectX, int w, int click)
    {
      var first = this.FirstOrDefault(g => (click < g.Start));
      int back = (first == null) ? (click + 100) : first.Start - 1;
      int backIndex = IndexOf(first);
      int high = 0;
      if (backIndex < 0 && 0 < Count) { high = this[Count - 1].Right + 1; }
      else { if (0 < backIndex) { high = this[backIndex - 1].Right + 1; } }
      int sx = Math.Max(high, selectX);
      int last = Math.Min(back, selectX + w - 1);
      int gw = last - sx + 1;
      return new Point(sx, gw);
    }

    /// <summary>
    /// True only when the dialog is confirmed and the text differs, in which case prime is
    /// replaced.
    /// </summary>
    private bool __NameChange_Form(ref string prime)
    {
      var frm = new PaletteTextForm(prime);
      if (frm.ShowDialog() == DialogResult.OK)
      {
        string res = frm.GetText();
        if (prime != res) { prime = res; return true; }
      }
      return false;
    }
    private PalletGroup __Create_Form(int x, int w)
    {
      var frm = new PaletteTextForm();
      if (frm.ShowDialog() == DialogResult.OK)
      {
        string res = frm.GetText();
        var result = new PalletGroup(x, w, res);
        return result;
      }
      return null;
    }
    
    
  }
}
