/*
 * Gives a container node its list of child nodes and lays them out, either end to end or
 * overlapping at offsets. It computes the container's length and a child's position, keeps its own
 * source, output, palette and rectangle data, and adds or removes children after validation. It
 * writes and reads its children inside its own saved block, and returns the child lists in several
 * orders. It also finds the image bank that feeds the children and cuts out each child's share of
 * it. Load and bank lookups recurse through child and parent containers.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using IceDatas;
using ImageConvert.PalletRuns;

using IceTray.Datas;
using IceTray.Files;
using IceTray.Rawser;
using IceTray.Rawser.Analyze;
using IceTray.Rawser.Remad;

using IceTray.Raws.Joint.Table;
using IceTray.Raws.Test;

using IceTray.Freeze;
using IceTray.Images;
using IceTray.Act;

namespace IceTray.Raws.Joint
{
    /// <summary>
    /// Jointインターフェイス
    /// </summary>
    internal abstract class JointPrime : RawBar
    {
        /// <summary>
        /// Ordered child list. Its order is the layout order used by Len and GetRouteXY, the order
        /// children are saved in, and the base order for every GetRaws mode.
        /// </summary>
        protected List<RawBar> JoinRaws = new List<RawBar>();

        #region Joint

            #region 大きさ全般

                /// <summary>
                /// When true, children sit one after another horizontally, so widths add up. When
                /// false, they overlap and only the furthest end counts. IsRowCountStraight plays
                /// the same role for rows in GetRouteXY.
                /// </summary>
                protected virtual bool IsLenStraight { get { return false; } }
                protected virtual bool IsRowCountStraight { get { return false; } }

                /// <summary>
                /// The setter is empty, so a container's length is always derived from its children
                /// and never stored.
                /// </summary>
                public override int Len
                {
                    get
                    {
                        // las holds the running sum or maximum; t holds one child's right edge.
                        int las = 0, t;
                        if (IsLenStraight)
                        {
                            //真っ直ぐに並ぶ奴
                            foreach (RawBar rw in JoinRaws)
                            {
                                // Laid end to end: children of Len 3 and 4 give 7.
                                las += rw.Len;
                            }
                        }
                        else
                        {
                            // Overlapping layout: the length is the furthest right edge, which is
                            // the child's Len plus its start offset.
                            foreach (RawBar rw in FullRaws)
                            {
                                // A child that takes its length from its parent is skipped,
                                // because reading its Len would come back to this container.
                                if (rw.IsParentLenUse) { continue; }

                                // Children of Len 3, and Len 4 with PreFrame 2, give edges 3 and
                                // 6, so las is 6.
                                t = rw.Len + GetXYPoint(rw, Para.X);
                                if (t > las) { las = t; }
                            }
                        }
                        // An empty container, or one whose children sum to 0, still reports a
                        // length of 5 and never 0.
                        if (las < 1) { return 5; }
                        return las;
                    }
                    // Assignments are ignored.
                    set { }
                }

                /// <summary>
                /// GetRouteX専用　加算する
                /// </summary>
                protected virtual int GetXYPoint(RawBar rw, Para para)
                {
                    // Returns a child's start offset within this container. The Y axis contributes
                    // nothing here. On the X axis only a JointRaw child adds its PreFrame; any
                    // other child adds 0.
                    if (para == Para.Y) { return 0; }

                    //以下Xの場合
                    JointRaw jr = rw as JointRaw;
                    if (jr != null)
                    {
                        if (para == Para.X) { return jr.PreFrame; }

                        throw new Exception();
                    }
                    return 0;
                }

                /// <summary>
                /// XかYを検索してくれる
                /// </summary>
                public int GetRouteXY(RawBar target, Para para)
                {
                    // Returns the X or Y offset of target measured from this container, or -1 when
                    // target is not below it. The container itself is at offset 0.
                    if (target == this) { return 0; }

                    int tmp = 0;

                    JointPrime jp;
                    int t;
                    // Children are walked in view order. Each child either contains target (t ≥ 0)
                    // or adds its full size to the offset of whatever comes later.
                    foreach (RawBar va in ViewRaws)
                    {
                        jp = va as JointPrime;
                        // A nested container is searched recursively. A leaf gives 0 if it is the
                        // target and -1 otherwise.
                        t = (jp != null) ? jp.GetRouteXY(target, para) :
                            (target == va) ? 0 : -1;

                        // Target is not in this child. In a straight layout the child's Len (X) or
                        // RowCount (Y) pushes later children along; in an overlapping layout
                        // nothing is added.
                        if (t < 0)
                        {
                            if (para == Para.X)
                            {
                                if (IsLenStraight)
                                {
                                    tmp += va.Len;
                                }
                            }
                            else if (para == Para.Y && IsRowCountStraight)
                            {
                                tmp += va.RowCount;
                            }
                            continue;
                        }
                        // Target found. In an overlapping layout the child's own start offset is
                        // added instead of the sizes of earlier siblings.
                        if (para == Para.X)
                        {
                            if (!IsLenStraight)
                            {
                                tmp += GetXYPoint(va, para);
                            }
                        }
                        else if (para == Para.Y && !IsRowCountStraight)
                        {
                            tmp += GetXYPoint(va, para);
                        }

                        // Example: a straight X layout with siblings of Len 3 and 4 before a
                        // nested container where target sits at 2 gives 3 + 4 + 2 = 9.
                        tmp += t;
                        return tmp;
                    }
                    // No child held the target; the -1 propagates up and the caller keeps
                    // searching.
                    return -1;
                }

                #endregion

            #region Source全般

                protected SourceData source;
                public override SourceData ThisSource { get { return source; } set { source = value; } }

            #endregion

            #region OutPut全般

                protected OutPutData outData;
                public override OutPutData OutData { get { return outData; } set { outData = value; } }

            #endregion

            #region PalletInfo全般

                /// <summary>
                /// Starts non-null, so the setter's IsEmpty check on the old value can be read on
                /// the first assignment.
                /// </summary>
                protected PalletInfo palletInfo = new PalletInfo();

                public override PalletInfo ThisPalletInfo
                {
                    get { return palletInfo; }
                    set
                    {
                        // PalletActive ends up false only when both the old and the new palette
                        // are empty. Any non-empty side turns it on, and Raw_Save writes the
                        // palette only while it is on.
                        if (palletInfo.IsEmpty && value.IsEmpty)
                        {
                            PalletActive = false;
                        }
                        else
                        { PalletActive = true; }
                        palletInfo = value;
                    }
                }

            #endregion

            #region Rect変数全般

                /// <summary>
                /// Four slots. HeadRect, CoverRect and MoveRect use slots 1 to 3; these properties
                /// never touch slot 0.
                /// </summary>
                protected Rectangle[] rects = new Rectangle[4];
                public override Rectangle HeadRect { get { return rects[1]; } set { rects[1] = value; } }
                public Rectangle CoverRect { get { return rects[2]; } set { rects[2] = value; } }
                public Rectangle MoveRect { get { return rects[3]; } set { rects[3] = value; } }

            #endregion

        #endregion

        #region Cube/MainBank

            /// <summary>
            /// 自分が基盤になって制御する
            /// </summary>
            public IceImage MainBank;

        #endregion

        #region 外から使用する部分

            /// <summary>
            /// A child is acceptable if this container's own rule allows it or if Checker allows it
            /// beforehand.
            /// </summary>
            internal bool RawCheckAll(RawBar rw)
            {
                if (RawCheck(rw)) { return true; }
                if (Checker.BefoerRawCheck(this, rw)) { return true; }

                return false;
            }
            /// <summary>
            /// The base container accepts nothing. Subclasses override it to name the child types
            /// they take.
            /// </summary>
            protected virtual bool RawCheck(RawBar rw)
            {
                return false;
            }

            //初期値の呼び出し場所
            internal virtual RawBar GetDefaultRaw()
            {
                // The node created by default for this container type; the base returns a
                // MainCube.
                return new MainCube();
            }

            internal bool AddJoinn(RawBar rw)
            {
                // Appends at the end by inserting at index Count.
                return AddJoinn(rw, JoinRaws.Count);
            }
            internal bool AddJoinn(RawBar rw, int i)
            {
                // Low-level insertion: it skips Checker and Fitter. A child that RawCheck rejects
                // throws rather than returning false.
                if (!RawCheck(rw)) { throw new Exception(); }

                // Parent is set before insertion, so the child can climb to this container right
                // away (GetParent_Len, GetParentBank).
                rw.Parent = this;
                JoinRaws.Insert(i, rw);

                return true;
            }
            internal bool AddJoinner(RawBar rw, int i)
            {
                // User-level insertion. It returns false when Checker refuses the index or when
                // neither RawCheckAll path accepts the child.
                if (!Checker.IsCanAddIndex(this, i)) { return false; }
                if (!RawCheckAll(rw)) { return false; }

                // Fitter may swap the child for a converted node. The result is checked again, and
                // one that still fails RawCheck throws.
                rw = Fitter.TryChange(this, rw);

                if (!RawCheck(rw)) { throw new Exception(); }

                rw.Parent = this;
                JoinRaws.Insert(i, rw);

                return true;
            }
            internal bool RemoveJoint(RawBar rw)
            {
                int i = 0;
                // Caller does not need the index, so a throwaway is passed.
                return RemoveJoint(rw, ref i);
            }
            /// <summary>
            /// returnを合わせたRemoveの詳細色付きメソッド
            /// </summary>
            internal bool RemoveJoint(RawBar rw, ref int basket)
            {
                // Returns false without changes if Checker forbids removal or the node is not a
                // direct child; basket is then left as it was.
                if (!Checker.IsCanRemove(this)) { return false; }
                if (!JoinRaws.Contains(rw)) { return false; }

                // basket receives the child's former index, which lets a caller put it back with
                // AddJoinn(rw, i).
                basket = JoinRaws.IndexOf(rw);
                // The child's length or height changes stop reaching this container once it is
                // removed.
                rw.LenHeightChanged -= LenHeightEvent;

                bool rt = JoinRaws.Remove(rw);

                if (rt == false) { throw new Exception(); }

                return true;
            }
        #endregion

        #region Override
        #region SaveLoad

            /// <summary>
            /// Runs between the standard fields and Raw_Save_Each in RawBar.Raw_Save. Each optional
            /// value is written as a key line followed by a value line, and only when it differs
            /// from the default; Raw_Load_Joint reads the same keys.
            /// </summary>
            protected override void Raw_Save_Joint(StreamWriter sw, string path)
            {
                #region PreFrame
                // A PreFrame of 0 is left out and simply stays 0 on load.
                if (base.PreFrame != 0)
                {
                    sw.WriteLine("PreFrame");
                    sw.WriteLine(base.PreFrame.ToString());

                }
                #endregion

                #region HigherFrame
                if (base.HFrame != 0)
                {
                    sw.WriteLine("HFrame");
                    sw.WriteLine(base.HFrame.ToString());

                }
                #endregion

                #region ReadMode
                if (base.TrainReading)
                {
                    sw.WriteLine("ReadTrain");
                }
                #endregion

                #region 内部アイテムなど
                {
                    // Children of a MainTray append their full state name to the status label
                    // while saving; children of other containers append "■".
                    bool mainflag = this is MainTray;

                    foreach (RawBar rw in JoinRaws)
                    {
                        // Each child writes its own complete head-to-end block, so children nest
                        // inside this container's block.
                        rw.Raw_Save(sw, path, mainflag);
                    }
                }
                #endregion
            }

            /// <summary>
            /// Called by RawBar.Raw_Load for every line of this container's block. It recognises
            /// the frame keys and the head markers of child blocks.
            /// </summary>
            protected override void Raw_Load_Joint(string st,StreamReader sr, string path, bool State)
            {
                #region PreFrame / HFrame
                //--PreFrame
                if (st == "PreFrame") //preでスルー。Frame情報
                {
                    // A value line that fails to parse is still consumed, and the property keeps
                    // its previous value.
                    try
                    {
                        PreFrame = Int32.Parse(sr.ReadLine());

                    }
                    catch { }
                }
                //--HFrame
                if (st == "HFrame")
                {
                    try
                    {
                        HFrame = Int32.Parse(sr.ReadLine());

                    }
                    catch { }
                }
                //--TrainReading
                if (st == "ReadTrain")
                {
                    TrainReading = true;

                }
                #endregion

                // Child head markers are checked in two groups. Each match builds the child, lets
                // it read up to its own end marker, and attaches it through ActRigger.AddLoad in
                // file order.
                __Joint01(st, sr, path);
                __Joint02(st, sr, path);
            }

            /// <summary>
            /// Handles cube, line and table child types. Each condition compares the current line
            /// with that type's saved head marker.
            /// </summary>
            private void __Joint01(string st,StreamReader sr, string path)
            {
                #region Cube

                //Cube
                if (st == SaveLoad.SaveText(typeof(MainCube), SaveType.Head))
                {
                    // The child's Raw_Load reads its whole block, so the parent's loop resumes on
                    // the line after the child's end marker.
                    MainCube tmp = new MainCube();
                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                //Pair
                if (st == SaveLoad.SaveText(typeof(ChildCube), SaveType.Head))
                {
                    ChildCube tmp = new ChildCube();
                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                //Line
                if (st == SaveLoad.SaveText(typeof(NewLine), SaveType.Head))
                {
                    // NewLine (and the plane lines below) are loaded with state true, so the
                    // status label shows their full name rather than "■".
                    NewLine tmp = new NewLine(0);
                    tmp.Raw_Load(sr, path, true, false);

                    ActRigger.AddLoad(this, tmp);
                }

                //Centel
                if (st == SaveLoad.SaveText(typeof(SpritCube), SaveType.Head))
                {
                    // A SpritCube is built here but held in a NewLine variable.
                    NewLine tmp = new SpritCube();

                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                //CPair
                if (st == SaveLoad.SaveText(typeof(ChildLine), SaveType.Head))
                {
                    ChildLine tmp = new ChildLine();
                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                #endregion

                #region Table

                //TMain
                if (st == SaveLoad.SaveText(typeof(CubeBox), SaveType.Head))
                {
                    // CubeBox and BoxTable read their block in their constructor instead of
                    // through Raw_Load.
                    CubeBox tmp = new CubeBox(sr, path);
                    ActRigger.AddLoad(this, tmp);
                }

                //--BoxTable
                if (st == SaveLoad.SaveText(typeof(BoxTable), SaveType.Head))
                {
                    BoxTable tmp = new BoxTable(sr, path);
                    ActRigger.AddLoad(this, tmp);
                }

                #endregion
            }

            /// <summary>
            /// Handles tray, dual-line and plane child types, in the same pattern as __Joint01.
            /// </summary>
            private void __Joint02(string st, StreamReader sr, string path)
            {
                #region Table

                //--ChildTray
                if (st == SaveLoad.SaveText(typeof(ChildTray), SaveType.Head))
                {
                    ChildTray tmp = new ChildTray(sr, path);

                    ActRigger.AddLoad(this, tmp);
                }

                //TLoop
                if (st == SaveLoad.SaveText(typeof(DualLine), SaveType.Head))
                {
                    DualLine tmp = new DualLine(new List<RawBar>());
                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                //TLoopMain
                if (st == SaveLoad.SaveText(typeof(Tray_ForDual), SaveType.Head))
                {
                    Tray_ForDual tmp = new Tray_ForDual(new List<RawBar>());
                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                //--DualCube
                if (st == SaveLoad.SaveText(typeof(DualCube), SaveType.Head))
                {
                    DualCube tmp = new DualCube(0);

                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                //TLoopLine
                if (st == SaveLoad.SaveText(typeof(Line_ForDual), SaveType.Head))
                {
                    Line_ForDual tmp = new Line_ForDual(0);

                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);

                }

                //TLoopCube
                if (st == SaveLoad.SaveText(typeof(Cube_ForDual), SaveType.Head))
                {
                    Cube_ForDual tmp = new Cube_ForDual();

                    tmp.Raw_Load(sr, path, false, false);

                    ActRigger.AddLoad(this, tmp);
                }

                #endregion

                #region Plane

                //--PLine
                if (st == SaveLoad.SaveText(typeof(WrapBGLine), SaveType.Head))
                {
                    // A WrapBGLine starts with no wrapped node; its contents come from the block
                    // being read.
                    WrapBGLine plm = new WrapBGLine((RawBar)null);
                    plm.Raw_Load(sr, path, true, false);

                    ActRigger.AddLoad(this, plm);
                }

                //--FreeLine
                if (st == SaveLoad.SaveText(typeof(FreeLine), SaveType.Head))
                {
                    FreeLine plm = new FreeLine();
                    plm.Raw_Load(sr, path, true, false);

                    ActRigger.AddLoad(this, plm);
                }

                #endregion
            }

        #endregion

        #region Raws

            /// <summary>
            /// The views, the full list and the Joint mode all resolve to the same JoinRaws
            /// children here.
            /// </summary>
            public override List<RawBar> ViewRaws
            {
                get { return FullRaws; }
            }
            public override List<RawBar> FullRaws
            {
                get { return JoinRaws; }
            }

            /// <summary>
            /// The row parameter is not used by this override.
            /// </summary>
            public override List<RawBar> GetRaws(RawsMode mode, bool Reverse, int? row)
            {
                List<RawBar> rt = new List<RawBar>();

                // Joint mode copies JoinRaws, so reversing the result leaves the real child order
                // unchanged.
                if (mode == RawsMode.Joint) { rt.AddRange(JoinRaws); }
                else if (mode == RawsMode.All) { rt = GetAllRaws(); }
                else if (mode == RawsMode.PreRead) { rt = GetPreReadRaws(); }
                else if (mode == RawsMode.Read)
                {
                    rt = JointGetRaws.ReadRaws(this, TrainReading);
                }
                else if (mode == RawsMode.Selected)
                {
                    rt = JointGetRaws.SelectedRaws(this);
                }
                else if (mode == RawsMode.Views)
                {
                    rt = JointGetRaws.ViewsRaws(this);
                }
                else if (mode == RawsMode.OutPutEach)
                {
                    rt = JointGetRaws.OutPut_Each(this, IsLenStraight);
                }
                else { throw new Exception(); }

                // Reverse is applied after any mode, including the already-ordered PreRead list.
                if (Reverse) { rt.Reverse(); }

                return rt;
            }

            /// <summary>
            /// Depth-first pre-order: this node first, then each child's own subtree in list order.
            /// </summary>
            public override List<RawBar> GetAllRaws()
            {
                List<RawBar> rt = new List<RawBar>();

                rt.Add(this);

                for (int i = 0; i < JoinRaws.Count; i++)
                {
                    rt.AddRange(JoinRaws[i].GetAllRaws());
                }

                return rt;
            }

            protected virtual List<RawBar> GetPreReadRaws()
            {
                // Gives reverse = !IsLenStraight XOR ReadReverse. A straight layout reads forward
                // unless ReadReverse is set; an overlapping layout reads in reverse unless
                // ReadReverse flips it back.
                bool rb = !IsLenStraight ^ ReadReverse;
                return GetRaws(RawsMode.Joint, rb, 0);
            }
        #endregion

        #region GetParentData系列

            /// <summary>
            /// Finds the image bank for this container. When a child is given, it returns only that
            /// child's portion.
            /// </summary>
            protected override IceImage GetParentBank(RawBar child)
            {
                #region MainBank & Prime取得
                IceImage rw = null;

                // A container with its own MainBank is the root source for its subtree and does
                // not ask upward.
                if (MainBank != null)//MainBank
                {
                    rw = MainBank;
                }
                else
                {
                    JointPrime jp = Parent as JointPrime;
                    // Otherwise the parent is asked for this container's portion of its bank, so
                    // portions narrow level by level.
                    if (jp != null) { rw = jp.GetParentBank(this); }
                }
                #endregion

                // A null child means the caller wants the whole resolved bank without extraction.
                if (child == null) { return rw; }

                #region 取得Child
                if (rw != null)
                {
                    // Children in pre-read order, which must line up with the bank's data list
                    // built below.
                    List<RawBar> raw = GetRaws(RawsMode.PreRead);

                    // The bank's entries are listed in the same ReadReverse direction as the
                    // children.
                    List<IceImage> data = rw.InDataList(ReadReverse);

                    if (TrainReading)
                    {
                        // Train reading regroups the data against the children before extraction.
                        data = DtCollect.TrainPakkageing(data, raw);
                    }

                    // Picks the entries belonging to child according to its place in raw.
                    IceImage go = DtCollect.DataExtract(raw, child, data);

                    if (child.OneCubePakkage)
                    {
                        // Children flagged OneCubePakkage get their extracted data checked once
                        // more.
                        go = DtCollect.OnePakkageingCheck(child, go);
                    }

                    return go;
                }
                // Neither MainBank nor any JointPrime ancestor supplied a bank.
                return null;
                #endregion
            }
        #endregion

    #endregion
    }
}
