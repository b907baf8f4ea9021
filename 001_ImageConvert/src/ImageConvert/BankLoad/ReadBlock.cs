/*
 * Models a tree of readable blocks. A leaf ReadBlock carries a read flag plus line and cube
 * markers, and a ReadBlockBank holds child blocks and answers the read and count queries from
 * them. On a leaf, GetCycle clears the line marker, or failing that the cube marker, and returns
 * itself; a bank returns its first child.
 */
using System.Collections.Generic;
using System.Linq;

namespace ImageConvert.BankLoad
{
	public class ReadBlock
	{
		public string ViewName;
		public object Mirror;

		public bool IsLineItem;
		bool isCubeItem;
		/// <summary>
		/// IsLineItem takes precedence: while it is true, the cube flag reads as false even if it
		/// was set.
		/// </summary>
		public bool IsCubeItem {
			get { if (IsLineItem) { return false; } else { return isCubeItem; } }
			set { isCubeItem = value; }
		}

		public bool IsThisRead
		{
			get { return isRead; }
			set { isRead = value; }
		}

		public virtual bool IsHaveRead
		{
			get { return isRead; }
			set { isRead = value; }
		}

		protected bool isRead = true;
		public bool IsFrontShift = true;


		protected ReadBlock() { }

		public ReadBlock(bool b)
		{
			isRead = b;
		}

		public virtual bool ReadCountIsOne
		{
			get { return true; }
		}

		public virtual List<ReadBlock> InDatas
		{
			get { return new List<ReadBlock>() { GetCycle() }; }
		}
		public virtual ReadBlock GetCycle()
		{
			if (IsLineItem) { IsLineItem = false; }
			else if (IsCubeItem) { IsCubeItem = false; }
			return this;
		}
	}

	public class ReadBlockBank : ReadBlock
	{
		public List<ReadBlock> Blocks = new List<ReadBlock>();
		public ReadBlockBank(bool b)
		{
			isRead = b;
		}

		public ReadBlockBank(ReadBlock[] blocks)
		{
			Blocks = blocks.ToList();
			ViewName = "---";
		}

		public override bool IsHaveRead
		{
			get
			{
				// True if the bank itself is marked read or any child reports read, recursing
				// through nested banks; the setter changes only the bank's own flag.
				if (isRead) { return true; }
				foreach (ReadBlock item in Blocks)
				{
					if (item.IsHaveRead) { return true; }
				}
				return false;
			}
			set
			{
				base.IsHaveRead = value;
			}
		}

		public override bool ReadCountIsOne
		{
			get
			{
				// An empty bank counts as one; otherwise it needs exactly one child that itself
				// counts as one.
				if (Blocks.Count == 0) { return true; }
				return (Blocks.Count == 1 && Blocks[0].ReadCountIsOne);
			}
		}

		public override List<ReadBlock> InDatas
		{
			get
			{
				List<ReadBlock> ret = new List<ReadBlock>();
				for (int i = 0; i < Blocks.Count; i++) { ret.Add(Blocks[i]); }
				return ret;
			}
		}
		public override ReadBlock GetCycle()
		{
			if (Blocks.Count == 0) { return base.GetCycle(); }
			return Blocks[0];
		}
	}

	public static class ReadBlockSub
	{
		static ReadBlock _dummy;
		public static ReadBlock DummyBlock
		{
			get
			{
				if (_dummy == null) { _dummy = new ReadBlock(false); }
				return _dummy;
			}
		}
	}

	public class ReadBlockName : ReadBlock
	{
		public ReadBlockName(string st)
		{
			ViewName = st;
		}
		public bool isCount { get { return false; } }
	}
}
