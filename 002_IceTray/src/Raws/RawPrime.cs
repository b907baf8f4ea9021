/*
 * Base for every bar in the tree. It holds the parent link, a number, a name, a load file path and
 * a screen position. Most behaviour is virtual, with neutral defaults such as no-op setters, null,
 * false or 0, for subclasses to override. Display and selection state is packed into two bytes.
 * StateFlag holds Invisible 0x01, IsCross 0x02, Selected 0x04, IsEmpty 0x10 and IsLeft 0x80.
 * LocalFrag holds Active 0x01 and PalletActive 0x10. Size changes are relayed upward through the
 * LenHeightChanged event, and the derived checks (IsNormal, Visible, ReadCount, IsChildOperate)
 * combine these flags with the overridable traits.
 */
using System;
using System.Windows.Forms;

using IceTray.Datas;
using IceTray.Raws.Joint;
using IceTray.Raws.Test;
using IceTray.Rawser;

using IceDatas;
using DataConvert;
using ImageConvert.PalletRuns;

//*****************************************************************
// Rawsの元のクラスを置く
///</summary>
namespace IceTray.Raws
{
    //バーの元
    abstract class RawPrime
    {
        /// <summary>
        //親子
        /// </summary>
        public RawBar Parent = null;
        //番号
        public byte Number = 0;


        //自分の長さと高さに変更があった時
        public event EventHandler LenHeightChanged;
        /// <summary>
        /// Meant to be subscribed to a child bar's change event. The sender must be a RawBar or the
        /// cast throws. The default reaction re-raises the event on this bar, so a change
        /// propagates up through every subscribed ancestor.
        /// </summary>
        protected void LenHeightEvent(object sender, EventArgs e)
        {
            LenHeightChange((RawBar)sender);
        }
        protected virtual void LenHeightChange(RawBar rw)
        {
            if (LenHeightChanged != null) {
                LenHeightChanged(this, EventArgs.Empty);
            }
        }



        /// <summary>
        //自分の名称
        ///</summary>
        public string Name
        {
            // An explicit name wins, then the load file's name without its extension, then the
            // fixed text "no name".
            get {
                if (name != null) { return name; }

                if (LoadFile != null) {
                    return System.IO.Path.GetFileNameWithoutExtension(LoadFile);
                }
                return "no name";
            }
            // The fallback text is never stored, so writing back a value read from an unnamed bar
            // leaves it unnamed.
            set {
                //フリーライン用
                if (value != "no name") {
                    name = value; ;
                }
            }
        }
        string name = null;


        //長さ
        public virtual int Len { get; set; }
        //開閉状態
        public virtual bool Open { get; set; }
        //フレーム
        public virtual int SecretLen { set { } }
        //頭隠く/0/
        public virtual int PreFrame { get { return 0; } set { } }
        //最終隠く/0/
        public virtual int RevFrame { get { return 0; } set { } }
        //待機フレーム
        public virtual int HFrame { get { return 0; } set { } }

        //走査情報で使用
        public virtual ViewParams ViewSet { get { return null; } set { } }
        public virtual CompoLine Compo { get { return null; } }


        //該当するパレット
        public virtual PalletInfo ThisPalletInfo
        {
            // The base getter throws, so only subclasses that override it can be asked for a
            // palette.
            get { throw new Exception(); }
            set { }
        }


        //書き出しの方法取得用
        public string LoadFile;

        //アウトプット情報
        public virtual OutPutData OutData { get { return null; } set { } }
        public virtual SourceData ThisSource { get { return null; } set { } }
        public string SourcePath
        {
            // Only a RawBar can report a path; it is looked up through the shared Para.Active
            // selection.
            get {
                RawBar rw = this as RawBar;
                if (rw == null) { return null; }
                return Rawser.GetData.ActiveSourcePath(rw, Para.Active);
            }
            // Creates the source on demand. If a subclass's ThisSource setter does not keep the
            // new object, as with the base no-op, the getter still returns null and the path is
            // dropped.
            set {
                if (ThisSource == null) {
                    ThisSource = new SourceData();
                }
                if (ThisSource == null) { return; }
                ThisSource.ActivePath = value;
            }
        }


        //画面
        protected Pos pos = Pos.Default;
        public virtual Pos Pos { get { return pos; } set { pos = value; } }

        /// <summary>
        /// The six flag properties below each own one bit of these two bytes. StateChange and
        /// StateCopy write whole bytes at once.
        /// </summary>
        protected byte StateFlag = 0;
        protected byte LocalFrag = 0;




        /// <summary>
        /// ノーマルでなければ falseになる
        /// </summary>
        public bool IsNormal
        {
            // A bar is normal only when none of the hidden, cross, empty or left bits is set;
            // Selected does not count.
            get {
                if (Invisible) { return false; }
                if (IsCross) { return false; }
                if (IsEmpty) { return false; }
                if (IsLeft) { return false; }

                return true;
            }
        }

        /// <summary>
        //見えるか
        ///</summary>
        public bool Visible
        {
            get {
                // Unlike IsNormal, cross and left bars still count as visible.
                if (Invisible) { return false; }
                if (IsEmpty) { return false; }
                return true;
            }
        }

        /// <summary>
        //非表示フラグ
        ///</summary>
        public bool Invisible
        {
            // Invisible and IsCross exclude each other: setting either one to true clears the
            // other. Setting false touches only its own bit, so the two setters cannot recurse.
            get { return ((StateFlag & 0x01) > 0); }
            set {
                if (value) {
                    StateFlag |= 0x01;
                }
                else {
                    StateFlag &= unchecked((byte)~0x01);
                }

                if (value) {
                    IsCross = false;
                }
            }
        }


        /// <summary>
        //該当位置じゃなく指しているバー
        ///</summary>
        public bool IsCross
        {
            // Compared with > 1 rather than > 0, but the masked value is either 0 or 2, so the
            // result is the same.
            get { return ((StateFlag & 0x02) > 1); }
            set {
                if (value) {
                    StateFlag |= 0x02;
                }
                else {
                    StateFlag &= unchecked((byte)~0x02);
                }
                //真なら、そのほかOFF
                if (value) {
                    Invisible = false;
                }
            }
        }





        /// <summary>
        //選択状態
        ///</summary>
        public virtual bool Selected
        {
            get { return ((StateFlag & 0x04) > 0); }
            set {
                if (value) {
                    StateFlag |= 0x04;
                }
                else {
                    StateFlag &= unchecked((byte)~0x04);
                }
            }
        }


        /// <summary>
        //空白チップ
        ///</summary>
        public bool IsEmpty
        {
            // The masked value is 0 or 0x10, so > 1 works as a plain bit test.
            get { return ((StateFlag & 0x10) > 1); }
            set {
                if (value) {
                    StateFlag |= 0x10;
                }
                else {
                    StateFlag &= unchecked((byte)~0x10);
                }
            }
        }


        /// <summary>
        //特殊ステート ゆとりを半分にする
        ///</summary>
        public bool IsLeft
        {
            get { return ((StateFlag & 0x80) > 1); }
            set {
                if (value) {
                    StateFlag |= 0x80;
                }
                else {
                    StateFlag &= unchecked((byte)~0x80);
                }
            }
        }


        /// <summary>
        //読み込み対象フラグ
        ///</summary>
        public bool Active
        {
            // Lives in LocalFrag, so StateChange never touches it.
            get { return ((LocalFrag & 0x01) > 0); }
            set {
                if (value) {
                    LocalFrag |= 0x01;
                }
                else {
                    LocalFrag &= unchecked((byte)~0x01);
                }
            }
        }


        /// <summary>
        //待機フレームで無音かどうかを返す
        ///</summary>
        public bool PalletActive
        {
            get { return ((LocalFrag & 0x10) > 0); }
            set {
                if (value) {
                    LocalFrag |= 0x10;
                }
                else {
                    LocalFrag &= unchecked((byte)~0x10);
                }
            }
        }




        //フラグコピー
        public void StateCopy(RawPrime cb)
        {
            // Copies both flag bytes wholesale, so selection and the active bits are copied along
            // with the display state.
            this.StateFlag = cb.StateFlag;
            this.LocalFrag = cb.LocalFrag;
        }
        /// <summary>
        /// The length and position are copied through their virtual setters, so subclass overrides
        /// run.
        /// </summary>
        public void StateCopy(RawPrime cb, bool LenCopy, bool PosCopy)
        {
            StateCopy(cb);
            if (LenCopy) {
                this.Len = cb.Len;
            }
            if (PosCopy) {
                Pos = cb.Pos;
            }
        }


        /// <summary>
        /// 自身のステートをチェック //Chip内で使用
        /// </summary>
        /// <param name="st">引数はRawPrimeのステート系のみ</param>
        public bool StateCheck(StateName st)
        {
            // A zero state means "normal" and defers to IsNormal. Any other value requires all of
            // its bits to be set. For example, with StateFlag 0x03 a check for 0x02 is true.
            byte b = (byte)st;
            if (b == 0) { return IsNormal; }
            return ((byte)(StateFlag & b) == b);
        }

        //ステートを変更、Chip系は無し
        public void StateChange(StateName st)
        {
            // 0x93 clears the hidden, cross, empty and left bits but keeps Selected (0x04). Then
            // the new state is OR-ed in. For example, 0x05 changed to 0x10 becomes 0x14.
            StateFlag = (byte)(StateFlag & ~0x93);
            StateFlag |= (byte)st;
        }






        //フリーライン
        public static bool IsFreezeItem(RawBar check)
        {
            // Returns false when no free line is open; otherwise compares with Equals against the
            // free line's bar.
            if (IceForm.Free == null) { return false; }
            if (IceForm.Free.Raw.Equals(check)) {
                return true;
            }
            return false;
        }


        /// <summary>
        /// True only when the direct parent is the main tray, not any further ancestor.
        /// </summary>
        protected bool IsMainsItem
        {
            get {
                if (Parent == null) { return false; }
                if (Parent is MainTray) { return true; }
                return false;
            }
        }
        protected bool IsParentFreeLine
        {
            get {
                if (Parent == null) { return false; }
                if (Parent is FreeLine) { return true; }
                return false;
            }
        }



        /// <summary>
        /// 数え上げる適用対象か
        /// </summary>
        public virtual bool ReadCount
        {
            // Empty chips are skipped when counting; subclasses may add more exclusions.
            get {
                if (IsEmpty) { return false; }
                return true;
            }
        }

        /// <summary>
        //開けるかどうかをあらわす
        /// </summary>
        public virtual bool Openable { get { return false; } }

        /// <summary>
        //Chipの中のBankで クロス要素を特別に扱うか
        /// </summary>
        protected virtual bool IsBankInCrossing { get { return false; } }

        /// <summary>
        //子要素に同時再生系統を含むか
        /// </summary>
        public virtual bool IsParallelRaw { get { return false; } }

        /// <summary>
        //表走査の余り走査をしないとき
        /// </summary>
        public virtual bool TrainReading { get { return false; } set { } }

        /// <summary>
        //読み取りに折り返しを利用するか
        /// </summary>
        protected virtual bool ReadReverse { get { return false; } }

        /// <summary>
        // 表の場合もTrainReadingがトレインならこのチップから読む
        /// </summary>
        public virtual bool ReadFromUnderUnder { get { return true; } }



        /// <summary>
        //再生関連、まとめ関連から外す
        /// </summary>
        public virtual bool OneCubePakkage { get { return false; } }

        /// <summary>
        //UW出力を番号振りしないでそのまま出力するか
        /// </summary>
        public virtual bool IsNotNumberringOutput { get { return false; } }

        /// <summary>
        //表走査でチュートリアルを含めるか
        /// </summary>
        public virtual bool IsTableLine { get { return false; } }

        //子の走査、表の走査、開閉で無視される状態か
        protected bool IsChildOperate
        {
            // Table lines always take part. An openable bar that is closed is skipped. All other
            // bars, openable or not, take part.
            get {
                if (IsTableLine) { return true; }
                if (Openable && !Open) { return false; }
                return true;
            }
        }

        /// <summary>
        /// クロスの場合でも位置調整を考慮するか
        /// 再生の表は見た目に影響ないので考慮しない
        /// </summary>
        protected virtual bool IsCrossGetAddPos { get { return false; } }


        /// <summary>
        //LenIndexによる走査を行うか
        /// </summary>
        public virtual bool IsParentLenUse { get { return false; } }

        /// <summary>
        //親がOpenによる走査を行うか
        /// </summary>
        public virtual bool IsParentOpenUse { get { return false; } }



        /// <summary>
        //端子ごとアウトプット
        /// </summary>
        public virtual bool IsOutPutEachOK { get { return false; } }

        /// <summary>
        //ビュー設定が効く要素
        /// </summary>
        public virtual bool ViewSettable { get { return false; } }
    }
}
