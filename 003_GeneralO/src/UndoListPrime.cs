/*
 * Base for an undo and redo history kept as two linked lists, newest entry first, each capped at
 * 20 entries. Subclasses supply DoXXdoCore to apply an entry, UniteCheck to merge new data into an
 * existing entry, and EnableCheck to decide which entries remain. Undo and redo pop entries from
 * one list until one applies, then push that entry onto the other list. A new entry clears the
 * redo list, and optional buttons and a label reflect the counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace GeneralO
{
	public abstract class UndoListPrime
	{
		readonly int max = 20;

        protected LinkedList<DoData> Undoes = new LinkedList<DoData>();
        protected LinkedList<DoData> Redoes = new LinkedList<DoData>();


        #region 外部コマンド

        public void DoUndo()
        {
            DoXXdo(true);
        }
        public void DoRedo()
        {
            DoXXdo(false);
        }
        void DoXXdo(bool vctUndo)
        {
            var vctList = vctUndo ? Undoes : Redoes;
            var oppList = vctUndo ? Redoes : Undoes;

            int preCount = vctList.Count;
            int failCount = 0;
            // Entries whose DoXXdoCore returns false are dropped rather than restored, and the
            // loop tries the next one; at most one entry succeeds per call.
            for (; ; )
            {
                if (vctList.Count == 0) break;

                var data = vctList.First.Value;
                vctList.RemoveFirst();

                var res = DoXXdoCore(data, vctUndo);
                if (res)
                {
                    // The applied entry moves to the opposite list, so an undone step becomes the
                    // first redo.
                    this.SetAndCheck(data, oppList);
                    break;
                }
                else
                    failCount++;
            }

            // Reports how many entries the list held before the call and how many failed.
            DebugState("ストック数：" + preCount.ToString() + "\u3000失敗数：" + failCount.ToString());
        }

        protected abstract Func<DoData, bool, bool> DoXXdoCore { get; }

        #endregion



        #region 外部コマンド系
        public void NewDataSet(DoData data)
        {
            // When UniteCheck returns true, the subclass has absorbed the data into an existing
            // entry, so nothing is added; the redo history is still cleared.
            if (!UniteCheck(data)) { SetAndCheck(data); }

            Redoes.Clear();
            ButtonsCheck();
        }
        void SetAndCheck(DoData data)
        {
            SetAndCheck(data, this.Undoes);
        }

        void SetAndCheck(DoData data, LinkedList<DoData> list)
        {
            list.AddFirst(data);
            // listにデータを加えた直後に処理。こちらは汎用化できなかった。
            if (max < list.Count)
            {
                // Removes entries from the tail, dropping the oldest; for example, 21 entries are
                // cut to 20.
                int remain = list.Count - max;
                for (int i = 0; i < remain; i++)
                    list.RemoveLast();
            }
        }

        protected abstract bool EnableCheck(object[] data);

        protected abstract bool UniteCheck(DoData data);
        #endregion

        /// <summary>
        /// Rebuilds both lists in their existing order, keeping only entries whose Data passes
        /// EnableCheck.
        /// </summary>
        public void ActiveThrough()
        {
            Func<LinkedList<DoData>, LinkedList<DoData>> func = (old) =>
                {
                    LinkedList<DoData> newList = new LinkedList<DoData>();
                    foreach (var i in old)
                    {
                        if (EnableCheck(i.Data)) newList.AddLast(i);
                    }
                    return newList;
                };
            this.Undoes = func(this.Undoes);
            this.Redoes = func(this.Redoes);

        }




        #region ボタンセット系
        private Control UndoButton;
        private Control RedoButton;
        public void ButtonsCheck()
        {
            if (UndoButton != null)
                UndoButton.Enabled = !(Undoes.Count == 0);
            if (RedoButton != null)
                RedoButton.Enabled = !(Redoes.Count == 0);
        }
        public void ButtonsSet(Control b1, Control b2)
        {
            UndoButton = b1;
            RedoButton = b2;
            ButtonsCheck();
        }
        #endregion


        #region 状態表記機能

        Label state = null;

        void DebugState(string st)
        {
            if (state != null)
                state.Text = st;
        }
        public void DebugStateSet(Label lb)
        {
            this.state = lb;
        }
		#endregion
	}


	/// <summary>
	/// ポインタとデータ
	/// </summary>
	public class DoData
	{
		public UndoPtrn Ptrn;
		public object[] Data;
		public DoData(UndoPtrn p, object[] d)
		{
			Ptrn = p;
			Data = d;
		}

	}
}
