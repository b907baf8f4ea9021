/*
 * Provides the base behaviour shared by every node in the tree, leaf or container. It can take
 * length and open state from its parent, measure height and rows for drawing, and provides empty
 * hooks for menus, keys and mouse. It adds a node's image data to a collection bank, and by
 * default reports itself as its only member in every list. Parent-derived values (bank, output
 * settings, load file, length, open state, palette) are resolved by walking up the Parent chain.
 * Raw_Save writes a text block from head marker to end marker in a fixed order, and Raw_Load reads
 * lines until it reaches that end marker, calling the same hooks that subclasses override.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;
using System.IO;

using ImageConvert.PalletRuns;

using IceDatas;
using IceTray.Files;
using IceTray.Raws.Joint;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceTray.Datas;
using IceTray.Freeze;

using IceTray.Raws.Joint.Table;
using IceTray.Raws.Test;

namespace IceTray.Raws
{
    /// <summary>
    /// Rawの詳細実装
    /// </summary>
    internal abstract class RawBar : RawPrime
    {
        #region Raw_Standerd

            /// <summary>
            /// Base behaviour for nodes that borrow their length. Nodes that do not borrow it must
            /// override Len; otherwise the getter throws.
            /// </summary>
            public override int Len
            {
                get
                {
                    // Climbs to the nearest ancestor that does not borrow its length and returns
                    // that node's Len.
                    if (IsParentLenUse)
                    {
                        return GetParent_Len();
                    }
                    else
                    {
                        throw new Exception();
                    }
                }
                set
                {
                    // Writing the length of a borrowing node writes to the parent instead;
                    // otherwise the value is dropped.
                    if (IsParentLenUse) { Parent.Len = value; }
                }
            }
            public override bool Open
            {
                get
                {
                    // A node that does not follow its parent reports closed unless a subclass
                    // overrides this.
                    if (!IsParentOpenUse) return false;

                    return GetParent_Open();
                }
                set
                {
                    // As with Len, a node that follows its parent sets the parent's open state;
                    // otherwise the value is ignored.
                    if (IsParentOpenUse) { Parent.Open = value; }
                }
            }

        #endregion

        #region Draw

            /// <summary>
            /// Slot 0 backs ContRect.
            /// </summary>
            protected Rectangle[] cl = new Rectangle[2];

            /// <summary>
            /// Fixed height of a single cube row, 30; assignments are ignored.
            /// </summary>
            protected virtual int CubeH
            {
                get
                {
                    return 30;
                }
                set { }
            }
            /// <summary>
            /// The space argument is not used; this returns ThisHeight.
            /// </summary>
            public int OldThisHeight(int space)
            {
                return ThisHeight;
            }
            public int ThisHeight
            {
                get
                {
                    // A JointRaw's height is measured from its rows by RawRowAnalyze; every other
                    // node is one CubeH tall.
                    if (this is JointRaw)
                    {
                        return RawRowAnalyze.GetHeight(this);
                    }
                    return CubeH;
                }
            }
            public byte RowCount
            {
                get
                {
                    // The row count is stored as a byte.
                    return (byte)RawRowAnalyze.RowCount(this, false);
                }
            }
            /// <summary>
            /// 内部の図形で表に書く図形が多すぎるなどの行数のバグ対応
            /// </summary>
            protected int CompoRow
            {
                get { return 0; }
            }
            public virtual string TopName { get { return ""; } }
            public virtual string HeadName { get { return ""; } }

            public Rectangle ContRect
            {
                get { return cl[0]; }
                set { cl[0] = value; }
            }
            public virtual Rectangle HeadRect
            {
                get
                {
                    // Only this base version writes "無効" to the status label; JointPrime overrides
                    // it with a stored rectangle.
                    IceForm.State.Text = "無効";
                    return Rectangle.Empty;
                }
                set { }
            }
            public virtual List<int> CMarkers
            {
                get { return new List<int>(); }
            }
            public void ContenterSet(PointF draw, int w, Size sp, PointF zoom, int frame)
            {
                // Uses width w with the standard cube height for nodes that do not pass their own
                // height.
                ContenterSet(draw, new Size(w, CubeH), sp, zoom, frame);
            }
            public virtual void ContenterSet(PointF draw, Size hole, Size sp, PointF zoom, int frame)
            {
                // The content rectangle also depends on this node's Len.
                ContRect = SetRect.GetContRectData(draw.X, draw.Y, hole.Width, hole.Height, sp.Width, zoom, frame, this.Len);
            }

            #region Cube_Draw全般

            public virtual void ContentDraw(Graphics g, Rectangle map, Size sp) {}

            #endregion

        #endregion

        #region 持ち物

            public virtual RawBar GetOperateRaw()
            {
                // Uses the form's current operate point.
                return GetOperateRaw(IceForm.Free.OperatePoint);
            }
            /// <summary>
            /// MapPointはNone、Compo以外のもので使われる
            /// </summary>
            public virtual RawBar GetOperateRaw(MapPoint p)
            {
                // Clicks on the None or Compo map select nothing; anywhere else this node is the
                // target.
                if (p.Map == MapName.None || p.Map == MapName.Compo) return null;
                return this;
            }

            public virtual void KeyDown(Point p, KeyEventArgs e) { }
            public virtual void GetMenus(ContextMenuStrip cms, MapPoint map)
            {
            }
            public virtual void ContMenusAdd(ContextMenuStrip cms, Point p, MenuOption mode) { }
            public virtual void HeadMenusAdd(ContextMenuStrip cms, int row, MenuOption mode) { }
            public virtual void CompoMenusAdd(ContextMenuStrip cms, int f) {}
            public virtual void TopMenusAdd(ContextMenuStrip cms) { }

            /// <summary>
            /// このRawで開いたファイルが更新された場合この部分が反映されます
            /// </summary>
            public void MainWatchChange(string path, bool all)
            {
                // Refreshes data for this node when a file it opened changes on disk.
                RawBankRenew.RenewStart(this, path, all);
            }

        #endregion

        #region IceData処理

            public virtual void DataCollect(
                int i, int row, List<IceData> Bank, IceImage Data, CollectMode mode
                )
            {
                // Each call adds at least one entry to Bank, so positions in Bank stay aligned
                // with the nodes collected. The i argument is not used here.
                bool b = DataCollect_Bool(i, row, Bank, Data, mode);

                if (b)
                {
                    // On success Bank gets Data, followed by a PosData when the position has a
                    // value, so one or two entries in total.
                    if (pos.IsNotD) { Bank.Add(new PosData(pos)); }
                }
                else
                {
                    // On failure a ZeroSizeData stands in for this node. For example, row 2
                    // without AllGet adds one placeholder.
                    Bank.Add(new ZeroSizeData());
                }
            }

            /// <summary>
            /// データ収拾用の簡易メソッド
            /// </summary>
            protected bool DataCollect_Bool(
                int i, int row, List<IceData> Bank, IceImage Data
                , CollectMode mode
                )
            {
                // Hidden nodes and nodes without data contribute nothing of their own.
                if (!Visible) { return false; }
                if (Data == null) { return false; }

                // Only row 0 collects data, unless the mode asks for all rows.
                if (mode.AllGet || row == 0)
                {
                    Bank.Add(Data);
                    return true;
                }
                return false;
            }

        #endregion

        #region マウス処理

            public virtual void MiddleClick(Point mouse) { }

        #endregion

        #region Raws

            /// <summary>
            /// Leaves list only themselves. A new list is built on each call, so callers may change
            /// it freely.
            /// </summary>
            public virtual List<RawBar> ViewRaws
            {
                get { return new List<RawBar>() { this }; }
            }
            public virtual List<RawBar> FullRaws
            {
                get { return new List<RawBar>() { this }; }
            }
            public List<RawBar> GetRaws(RawsMode mode)
            {
                return GetRaws(mode, false, null);
            }
            /// <summary>
            /// Reverse and row have no effect on a one-element list.
            /// </summary>
            public virtual List<RawBar> GetRaws(RawsMode mode, bool Reverse, int? r)
            {
                return new List<RawBar>() { this };
            }
            public virtual List<RawBar> GetAllRaws()
            {
                return new List<RawBar>() { this };
            }
            public virtual List<RawBar> GetCrossRaws(int row, RawSearchInfo info)
            {
                return new List<RawBar>() { this };
            }

            /// <summary>
            /// Wraps vfull and this node's IsTableLine in a new RawSearchInfo.
            /// </summary>
            public virtual RawSearchInfo RSInfo(bool vfull)
            {
                return new RawSearchInfo(true, vfull, IsTableLine);
            }
            

        #endregion

        #region GetParentData系列
        
            #region Main
            public object GetParentData(RawsData flag)
            {
                // Passes no child, so bank and output lookups return the unfiltered result.
                return GetParentData(null, flag);
            }
            /// <summary>
            /// childがnullの場合子に情報を流す必要がない場合
            /// </summary>
            public object GetParentData(RawBar child, RawsData rd)
            {
                // Each RawsData kind goes to its own resolver; callers cast the returned object to
                // the expected type.
                if (rd == RawsData.Bank) { return GetParentBank(child); }
                if (rd == RawsData.AddPos) { return GetPData.AddPos(this, true); }
                if (rd == RawsData.Load) { return GetParentLoad(); }
                if (rd == RawsData.OutData) { return GetParent_OutputData(child); }
                if (rd == RawsData.NearView) { return GetPData.NearView(this, false); }
                if (rd == RawsData.ViewCenter) { return GetPData.ViewCenter(this); }
                if (rd == RawsData.ViewSerect) { return GetPData.ViewSerect(this); }
                if (rd == RawsData.ViewOutSize) { return GetPData.ViewOutSize(this); }
                // Kinds not listed above give null.
                return null;
            }


            #region Bank
            protected virtual IceImage GetParentBank(RawBar child)
            {
                // A leaf has no bank of its own; it asks its container for the part meant for it.
                JointPrime jp = Parent as JointPrime;
                if (jp != null) return jp.GetParentBank(this);
                return null;
            }
            #endregion

            #region OurPutData
            protected OutPutData GetParent_OutputData(RawBar child)
            {
                // A node that asks for its own output and has no OutData gets null rather than
                // inherited settings.
                if (this == child)
                {
                    if (OutData == null) { return null; }
                }

                // Starts from Normal mode, applies the ancestors' merged settings, then this
                // node's own OutData, so the nearest settings are applied last.
                OutPutData od = new OutPutData(OutPutMode.Normal);
                if (Parent != null)
                {
                    // The parent is asked with a null child, so it never takes the null shortcut
                    // and always returns data.
                    OutPutData pod = Parent.GetParent_OutputData(null);
                    od.OverRide(pod, false);
                }
                if (OutData != null) { od.OverRide(OutData, true); }

                return od;
            }
            #endregion

            #region Load
            /// <summary>
            /// 呼び出し後セットせなあかんねんで
            /// </summary>
            protected string GetParentLoad()
            {
                // The first LoadFile found walking up from this node wins.
                if (LoadFile != null) return LoadFile;
                if (Parent != null) return Parent.GetParentLoad();
                return null;
            }
            #endregion

            #region Len
            protected int GetParent_Len()
            {
                // The first node that does not borrow its length supplies its own Len.
                if (!IsParentLenUse) return Len;
                if (Parent != null) { return Parent.GetParent_Len(); }

                // A root node that borrows its length falls back to 7.
                return 7;
            }
            #endregion

            #region Open
            protected bool GetParent_Open()
            {
                // As with length, the first node that does not follow its parent supplies the open
                // state.
                if (!IsParentOpenUse) return Open;
                if (Parent != null) return Parent.GetParent_Open();
                // A root that claims to follow its parent has nowhere to read from and throws.
                throw new Exception();
            }
            #endregion

            #region PalletInfo
            protected PalletInfo GetParent_PalletInfo()
            {
                // The root's own palette is the starting point for the merge.
                if (Parent == null) return ThisPalletInfo;

                PalletInfo pi = Parent.GetParent_PalletInfo();
                // Each active palette down the chain is applied over the ancestors' merged
                // palette.
                if (PalletActive) { pi.Override(ThisPalletInfo); }

                return pi;
            }
            #endregion
        #endregion

        #endregion

        #region SaveLoad

            /// <summary>
            /// Writes the block in this order: head marker, standard fields, Raw_Save_Joint,
            /// Raw_Save_Each, position, source, output, palette, end marker. Raw_Load recognises
            /// each section by its key line.
            /// </summary>
            public void Raw_Save(StreamWriter sw, string path, bool ThisName = true)
            {
                #region SaveName
                //--HeaderName
                string st = SaveLoad.SaveText(GetType(), SaveType.Word);
                // ThisName only changes the status text: either the type's full state name or a
                // single "■".
                if (ThisName)
                {
                    IceForm.State.Text += SaveLoad.SaveOption(st, SaveType.State);
                }
                else
                {
                    IceForm.State.Text += "■";
                }
                sw.WriteLine(SaveLoad.SaveOption(st, SaveType.Head));
                #endregion

                #region Standard

                //--Len
                if (this is MainCube && Len != 2) //MainCubeの場合
                {
                    // A MainCube writes Len only when it is not 2; a DualCube always writes it.
                    sw.WriteLine("Len"); sw.WriteLine(Len.ToString());
                }
                else if (this is DualCube)
                {
                    sw.WriteLine("Len"); sw.WriteLine(Len.ToString());
                }

                //--Openable
                if (Openable) //開閉を使うものならば
                {
                    // Openable nodes always write exactly one of Open or Close.
                    if (Open) { sw.WriteLine("Open"); }
                    else { sw.WriteLine("Close"); }
                }
                //--StateFlag
                if (StateFlag != 0)
                {
                    sw.WriteLine("State"); sw.WriteLine(StateFlag.ToString());
                }
                //--Number
                if (Number != 0)
                {
                    sw.WriteLine("Number"); sw.WriteLine(Number.ToString());
                }
                //--Active
                if (Active) { sw.WriteLine("Active"); }
                #endregion

                #region Each
                // Container children are written before the node's own Each data. A JointPrime's
                // children therefore come before this node's position block.
                Raw_Save_Joint(sw, path);
                Raw_Save_Each(sw, path);
                #endregion

                #region PositionWriter
                // The position block is always written, unlike the optional sections around it.
                SaveLoad.Position_Write(sw, pos);
                #endregion

                #region SourceWriter
                // Source, output and palette are written only when present or active. On load each
                // simply keeps its default when its key is missing.
                if (ThisSource != null)
                {
                    SourceData.Source_Write2(sw, ThisSource, path);
                }
                #endregion

                #region OutPutWriter
                if (OutData != null)
                {
                    OutPutData.OutPut_Save(sw, OutData, path);
                }
                #endregion

                #region PalletInfoWriter
                if (PalletActive)
                {
                    SaveLoad.Pallet_Save(sw, ThisPalletInfo);
                }
                #endregion

                #region LastWriter
                // End marker built from the same type word as the head; Raw_Load stops on it.
                sw.WriteLine(SaveLoad.SaveOption(st, SaveType.End));
                #endregion
            }

            /// <summary>
            /// Standard部分反映後
            /// </summary>
            protected virtual void Raw_Save_Joint(StreamWriter sw, string path)
            {
            }

            /// <summary>
            /// 大抵こっち
            /// </summary>
            protected virtual void Raw_Save_Each(StreamWriter sw, string path)
            {
            }

            /// <summary>
            /// 標準部分外事でStreamReader・資源のパス・編集用かどうか
            /// </summary>        
            public void Raw_Load(StreamReader sr,string path,bool state,bool rawState)
            {
                #region Check End

                //--Head
                string st = SaveLoad.SaveText(this.GetType(), SaveType.Word);

                //--End
                string end =
                    SaveLoad.SaveOption(SaveLoad.SaveText(this.GetType(), SaveType.Word),
                    SaveType.End);

                #endregion

                #region State

                // state only chooses between the type's full state name and "■" for the status
                // label, which is redrawn right away.
                if (state)
                {
                    IceForm.State.Text += SaveLoad.SaveOption(st, SaveType.State);
                    IceForm.State.Refresh();
                }
                else
                {
                    IceForm.State.Text += "■";
                    IceForm.State.Refresh();
                }

                #endregion

                #region Read Main

                // Each line is tested against every key in turn, not in an else chain. A matcher
                // that needs a value reads the next line itself, and subclass hooks see each line
                // as well.
                while (true)
                {
                    string re = sr.ReadLine();
                    // Input that ends before the end marker stops the read quietly, keeping
                    // whatever was loaded so far.
                    if (re == null) // EOF（#0が来ていない終端）
                    {
                        break;
                    }

                    #region Check

                    //--Len
                    if (re == "Len") //Len
                    {
                        // The value line is consumed here, and the tests that follow see this
                        // value, not the key.
                        re = sr.ReadLine();
                        try
                        {
                            // A value that fails to parse is skipped and the length stays as it
                            // was.
                            this.Len = Int32.Parse(re);
                        }
                        catch { }
                    }

                    //--State
                    if (re == "State") //State
                    {
                        re = sr.ReadLine();
                        try
                        {
                            StateFlag = Byte.Parse(re);
                        }
                        catch { }
                    }
                    //--Number
                    if (re == "Number") //Number
                    {
                        re = sr.ReadLine();
                        try
                        {
                            Number = Byte.Parse(re);
                        }
                        catch { }
                    }
                    //--Open
                    if (re == "Open") //Open
                    {
                        Open = true;
                    }

                    //--Close
                    if (re == "Close") //Close
                    {
                        Open = false;
                    }
                    //--Active
                    if (re == "Active") //Active
                    {
                        Active = true;
                    }

                    //--JointRaws
                    Raw_Load_Joint(re, sr, path, rawState);

                    //--Each
                    Raw_Load_Each(re, sr);

                    //--Position
                    if (re == "Position---") //Positioin
                    {
                        // Blocks read by helpers are consumed completely, so the loop goes on with
                        // the next key.
                        pos = SaveLoad.Position_Read(sr);
                    }

                    //--Source
                    if (re == "Source---") //Source認識
                    {
                        // The resource path is passed along so the source entries can be resolved
                        // relative to it.
                        ThisSource = SourceData.Source_Read2(sr, path);
                    }

                    //--OutPut
                    if (re == "OutPut---") //Load_OutPut
                    {
                        OutData = new OutPutData(sr, path);
                    }

                    //--PalletInfo
                    if (re == "PaletteSetting---") //Load_PalletInfo
                    {
                        // Assigning through ThisPalletInfo also sets PalletActive, as in
                        // JointPrime's setter.
                        ThisPalletInfo = SaveLoad.Pallet_Load(sr);
                    }

                    //--End check
                    if (re == end) //##を確認
                    {
                        // Only this node's own end marker ends the read. A nested child reads
                        // through its own end marker inside its Raw_Load, so that line never
                        // reaches this loop.
                        return;
                    }
                    #endregion
                }

                #endregion

                // Reached only when the input ran out before the end marker.
                return;
            }

            /// <summary>
            /// JointRawのみがここ
            /// </summary>
            protected virtual void Raw_Load_Joint(string st, StreamReader sr, string path, bool State)
            {
            }

            /// <summary>
            /// cubeはこっち
            /// </summary>
            protected virtual void Raw_Load_Each(string st, StreamReader sr)
            {
            }

        #endregion
    }
}
