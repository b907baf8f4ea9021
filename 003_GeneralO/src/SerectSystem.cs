/*
 * Turns mouse input on a control into drag callbacks. After a press, SerectSystem waits until the
 * pointer moves beyond a threshold, then reports each move and the release; a release before that
 * ends quietly. PosModeSystem, once armed with PreStart, asks a start callback on each press and
 * then reports movement as offsets between successive moves. Both keep phase flags under a lock so
 * the move and release handlers are not added twice while a phase is active.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GeneralO {
	/// <summary>
	/// Minilaturの簡易設定です。
	/// 生成時にControlのMouseDown,MouseUp,MouseMoveを集める。
	/// </summary>
	public class SerectSystem{
		int dif;
		Control c;
		Point memo;
		Action<Point> dmoving;
		Action dend;
		bool preOn;
		bool mainOn;
		
		public Point ThisMemo{get{return memo;}}

		/// <summary>
		/// Mouseイベントを捕まえます
		/// </summary>
		public void Prepare(Control cc, int dd){
			c = cc;
			dif = dd;
			c.MouseDown+=(s,e)=>{
				PreStart(e.GetPoint());
			};
			
		}

		/// <summary>
		/// 実行通知用です
		/// </summary>
		public void SetActs(Action<Point> a1,Action a2){
			dmoving = a1;
			dend = a2;
		}
		
		object locker = new object();
		/// <summary>
		/// PreMainを取得状態にして、MouseMove,MouseUpを取得開始する。
		/// </summary>
		void PreStart(Point p){
			lock(locker){
				if(!preOn){
					// The press point is kept for the threshold test and is exposed through
					// ThisMemo.
					memo = p;
					c.MouseMove+=c_MouseMove;
					c.MouseUp+=c_MouseUp;
					preOn=true;
				}
			}
		}

		/// <summary>
		/// PreMainを解除して、MouseMove,MouseUpを開放する。
		/// </summary>
		void PreEnd(){
			lock(locker){
				if(preOn){
					c.MouseMove-=c_MouseMove;
					c.MouseUp-=c_MouseUp;
					preOn = false;
				}
			}
		}
		
		void c_MouseUp(object sender, MouseEventArgs e)
		{
			PreEnd();
		}
		void c_MouseMove(object sender, MouseEventArgs e)
		{
			// Dragging begins only after X or Y moves more than dif from the press point: with dif
			// 3, moving from 10,10 to 14,10 starts it. The pre-phase handlers are removed first so
			// they stop seeing events.
			Point p = e.GetPoint();//memo Except
			if(Math.Abs(p.X - memo.X) > dif || Math.Abs(p.Y-memo.Y) > dif){
				PreEnd();
				MainStart();
			}
		}
		
		/// <summary>
		/// 本体動作します
		/// </summary>
		void MainStart(){
			lock(locker){
				if(!mainOn){
					c.MouseMove+=cc_MouseMove;
					c.MouseUp += cc_MouseUp;
					mainOn = true;
				}
			}
		}
		void MainEnd(){
			lock(locker){
				if(mainOn){
					c.MouseMove-=cc_MouseMove;
					c.MouseUp -= cc_MouseUp;
					mainOn=false;
				}
			}
		}
		void cc_MouseMove(object sender, MouseEventArgs e)
		{
			if(dmoving != null){
				dmoving(e.GetPoint());
			}
		}
		void cc_MouseUp(object sender, MouseEventArgs e)
		{
			if(dend != null){
				dend();
			}
			MainEnd();
		}
	}
	/// <summary>
	/// MMServiceの簡易設定です。
	/// </summary>
	public class PosModeSystem{
		Control c;
		Point memo;
		
		Func<Point,bool> dstart;
		Action<Point> dmoving;
		Action dend;
		bool readyOn;
		bool mainOn;
		
		public PosModeSystem(Control cc,Func<Point,bool> f,Action<Point> a1,Action a2){
			c = cc;
			dstart = f;
			dmoving = a1;
			dend = a2;
		}
		
		object locker = new object();
		public void PreStart(){
			lock(locker){
				if(!readyOn){
					c.MouseDown+=c_MouseDown;
					readyOn=true;
				}
			}
		}
		public void PreEnd(){
			lock(locker){
				if(readyOn){
					c.MouseDown-=c_MouseDown;
					readyOn=false;
				}
			}
		}
		
		void c_MouseDown(object sender, MouseEventArgs e)
		{
			MainStart(e.GetPoint());
		}
		/// <summary>
		/// 本体動作します
		/// </summary>
		void MainStart(Point p){
			lock(locker){
				if(!mainOn){
					// A missing or refusing start callback leaves the press ignored, so no move or
					// release handlers are attached.
					if(dstart == null || !dstart(p))return;
					memo = p;
					c.MouseMove+=cc_MouseMove;
					c.MouseUp += cc_MouseUp;
					mainOn = true;
				}
			}
		}
		void MainEnd(){
			lock(locker){
				if(mainOn){
					c.MouseMove-=cc_MouseMove;
					c.MouseUp -= cc_MouseUp;
					mainOn=false;
				}
			}
		}
		void cc_MouseMove(object sender, MouseEventArgs e)
		{
			var p = e.GetPoint();
			// Reports the change since the previous move, not since the press: a stored 10,10 and
			// a pointer at 13,8 give 3,-2, and then the stored point advances.
			var d = new Point(e.X - memo.X , e.Y - memo.Y);
			
			if(dmoving != null){
				dmoving(d);
			}
			memo = p;
		}
		void cc_MouseUp(object sender, MouseEventArgs e)
		{
			if(dend != null){
				dend();
			}
			MainEnd();
		}
		
	}
}
