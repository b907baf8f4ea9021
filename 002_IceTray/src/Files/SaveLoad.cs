/*
 * Reads and writes ".ln" text files made of sections: a header line, tag lines each followed by
 * value lines, and an end marker. Each reader loops until its end marker or end of stream,
 * skipping lines it does not recognise. Raw_Load picks the root type from the first line, reads an
 * optional Project block, then runs the post-load steps and opens the result. Raw_Save writes the
 * root and then the Project block. PathWrite and PathRead store paths relative to the save file's
 * directory when the target lies under it.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Collections.Generic;

using ImageConvert.PalletRuns;

using IceTray.Raws;
using IceTray.Raws.Joint;
using IceTray.Raws.Joint.Table;
using IceTray.Raws.OldLines;
using IceTray.Raws.Test;
using IceTray.Datas;
using IceTray.Rawser.Control;

namespace IceTray.Files
{
static class SaveLoad
{
	/// <summary>
	/// Only existing ".ln" files are opened, shared for read and write.
	/// </summary>
	public static void Raw_Load(string path)
	{
		if (!File.Exists(path)) { return; }
		if (Path.GetExtension(path) != ".ln") { return; }

		using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
		{
			using (StreamReader streamReader = new StreamReader(fs))
			{
				Raw_Load_Step2(streamReader, path);
			}
		}
	}//Raw_Load

	/// <summary>
	/// View parameters are read only if the line after the root is exactly "Project------". An
	/// empty or unrecognised file still opens, as a new MainTray.
	/// </summary>
	private static void Raw_Load_Step2(StreamReader sr, string path)
	{
		IceForm.State.Text = "";
		string first = sr.ReadLine();
		var rw = Raw_Load_Core(sr, path, first);
		if (rw == null) { rw = new MainTray(); }
		else if (sr.ReadLine() == "Project------")
		{
			var pro = ViewParam_Read(sr);
			rw.ViewSet = pro;
		}
		rw.LoadFile = path;
		RawAfter.LoadAfter(rw);
		rw.MainWatchChange(null, true);
		IceForm.Freezer_Open(rw);
		IceForm.State.Text += "完了";
	}
	/// <summary>
	/// The first line is compared to head texts, e.g. "TrayM------" for MainTray or "Line------"
	/// for OldLine; no match returns null. A NewLine is read alone and then wrapped in a new
	/// MainTray.
	/// </summary>
	private static RawBar Raw_Load_Core(StreamReader sr, string path, string first)
	{
		RawBar rw = null;
		if (first == null) { return rw; }
		if (first == SaveText(typeof(MainTray), SaveType.Head))
		{
			rw = new MainTray(sr, path);
		}
		else if (first == SaveText(typeof(NewLine), SaveType.Head))
		{
			NewLine nl = new NewLine(0);
			nl.Raw_Load(sr, path, true,false);
			rw = new IceTray.Raws.Joint.MainTray(nl);
		}
		else if (first == SaveText(typeof(OpenLine), SaveType.Head))
		{
			rw = OpenLine_Load(sr, new OpenLine(), path);
		}
		else if (first == SaveText(typeof(OldLine), SaveType.Head))
		{
			rw = new OldLine(sr, path);
		}
		return rw;
	}

	/// <summary>
	/// Name takes the next line, Open sets the flag, Position and OutPut sections are parsed, and
	/// any other line is tried as the head of a child raw.
	/// </summary>
	private static OpenLine OpenLine_Load(StreamReader sr, OpenLine OL, string path)
	{
		for (string s = sr.ReadLine(); s != null; s = sr.ReadLine())
		{
			if (s == "Name")
			{
				s = sr.ReadLine();
				OL.Name = s;
				continue;
			}
			if (s == "Open") { OL.Open = true; continue; }
			if (s == "OpenLineEnd------") { break; }
			else if (s == "Position---") { OL.Pos = Position_Read(sr); }
			else if (s == "OutPut---") { OL.OutData = new OutPutData(sr, path); }
			else
			{
				RawBar rw = OneRaw_Load(s, sr, path);
				// A TopOnLine is passed to TopSet as an OldLine; unmatched heads give null and are
				// skipped.
				if (rw is TopOnLine) { OL.TopSet((OldLine)rw); }
				else if (rw != null) { OL.RawAdd(rw); }
			}
		}
		return OL;
	}//OpenLine_Load

	private static RawBar OneRaw_Load(string st, StreamReader sr, string path)
	{
		RawBar rw = null;
		if (st == "Line------") { rw = new OldLine(sr, path); }
		if (st == "BG------") { rw = new Ray(sr, path); }
		if (st == "TopLine------") { rw = new TopOnLine(sr, path); }
		return rw;
	}

	//[Save]
	public static void Raw_Save(RawBar rw, bool over)
	{
		string path = null;
		if (rw.LoadFile == null || !over)
		{
			SaveFileDialog sd = new SaveFileDialog();
			sd.Filter = "ラインファイル|*" + ".ln";
			sd.InitialDirectory = ProjectPath.SaveDefaultFolder;
			if (rw.SourcePath != null)
			{
				string fi = Path.GetFileName(rw.SourcePath);
				// e.g. a source "walk.png" suggests "walk.ln".
				sd.FileName = Path.ChangeExtension(fi, ".ln");
			}
			if (sd.ShowDialog() == DialogResult.OK)
			{
				path = sd.FileName;
				rw.LoadFile = path;
			}
			else { return; }
		}
		else { path = rw.LoadFile; }
		// FileMode.Create truncates an existing file; closing the writer also closes the stream.
		FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.ReadWrite);
		StreamWriter sw = new StreamWriter(fs);
		Raw_Save(sw,rw,path);

		sw.Close();
	}//Save
	
	/// <summary>
	/// OldLine and OpenLine roots write no body here, only the Project block that Raw_Load_Step2
	/// reads back.
	/// </summary>
	public static void Raw_Save(StreamWriter sw,RawBar rw,string path)
	{
		IceForm.State.Text = "保存";
		IceForm.State.Refresh();
		if (!(rw is OldLine || rw is OpenLine))
		{
			rw.Raw_Save(sw, path, true);
		}
		ViewParam_Write(sw, rw.ViewSet);
		IceForm.State.Text += "完了";
	}

	//Convert
	//（文字）
	private readonly static Dictionary<Type, string> SaveDict = new Dictionary<Type, string>()
			{
				{typeof(MainTray),"TrayM"},
				{typeof(ChildTray),"TrayC"},
				{typeof(NewLine),"LineN"},
				{typeof(SpritCube),"CubeS"},
				{typeof(ChildLine),"LineC"},
				{typeof(ChildCube),"CubeC"},
				{typeof(MainCube),"CubeM"},
				{typeof(CubeBox),"CubeB"},
				{typeof(BoxTable),"BoxL"},
				{typeof(DualLine),"LineD"},
				{typeof(Tray_ForDual),"TrayD"},
				{typeof(DualCube),"CubeD"},
				{typeof(Line_ForDual),"Line_FD"},
				{typeof(Cube_ForDual),"Cube_FD"},
				{typeof(WrapBGLine),"LineBG"},
				{typeof(FreeLine),"FreeL"},

				{typeof(OldLine),"Line"},
				{typeof(OpenLine),"OpenLine"},
			};

	/// <summary>
	/// Unlisted types fall back to "UnKnown"; Word returns the bare tag. e.g. ChildTray gives
	/// "TrayC------" for Head, "TrayC------End" for End and "[TrayC]" for State.
	/// </summary>
	public static string SaveText(Type t, SaveType sw)
	{
		string st;
		SaveDict.TryGetValue(t, out st);
		if (st == null)
		{
			st = "UnKnown";
		}
		if (sw != SaveType.Word) { st = SaveOption(st, sw); }
		return st;
	}
	public static string SaveOption(string st, SaveType sw)
	{
		if (sw == SaveType.Head) { st = st + "------"; }
		if (sw == SaveType.End) { st = st + "------End"; }
		if (sw == SaveType.State) { st = "[" + st + "]"; }
		return st;
	}

	//*****
	//＊POS
	public static void Position_Write(StreamWriter sw, IceDatas.Pos pos)
	{
		// Only fields differing from an empty point, zoom 100 and alpha 100 are written, so
		// Position_Read, starting from Default, restores the omitted ones.
		if (pos.Equals(IceDatas.Pos.Default)) { return; }
		sw.WriteLine("Position---");
		if (pos.Point != Point.Empty)
		{
			sw.WriteLine("Point");
			sw.WriteLine(pos.Point.X.ToString());
			sw.WriteLine(pos.Point.Y.ToString());
		}
		if (pos.Zoom != 100f)
		{
			sw.WriteLine("Zoom");
			sw.WriteLine(pos.Zoom.ToString());
		}
		if (pos.Alpha != 100f)
		{
			sw.WriteLine("Alpha");
			sw.WriteLine(pos.Alpha.ToString());
		}
		sw.WriteLine("PosEnd---");
	}
	public static IceDatas.Pos Position_Read(StreamReader sr)
	{
	// Parse errors are not caught here and reach the caller.
	IceDatas.Pos pos = IceDatas.Pos.Default;
	for(string st = sr.ReadLine();st != null; st = sr.ReadLine())
	{
	if (st == "Point")
	{
		st = sr.ReadLine();
		var x = int.Parse(st);
		st = sr.ReadLine();
		var y = int.Parse(st);
		pos.Point = new Point(x, y);
	}
	if(st == "Zoom")
	{
	  st = sr.ReadLine();
	  pos.Zoom = float.Parse(st);
	}
	if(st == "Alpha")
	{
	  st = sr.ReadLine();
	  pos.Alpha = float.Parse(st);
	}
	if(st == "PosEnd---"){break;}
	}//while
  return pos;
  }

	//＊MARKER
	public static void Marker_Write(StreamWriter sw, PosMarker mk,int f)
	{
		// The number f follows the header; Marker_Read passes over it like any unrecognised line.
		sw.WriteLine("Mark---");
		sw.WriteLine(f.ToString());
		if (!mk.Pos.Equals(IceDatas.Pos.Default))
		{
			Position_Write(sw, mk.Pos);
		}
		sw.WriteLine("MarkEnd---");
	}
	public static PosMarker Marker_Read(StreamReader sr)
	{
		PosMarker mk = new PosMarker();
		for(string st = sr.ReadLine();st != null;st = sr.ReadLine())
		{
			if (st == "Position---") { mk.Pos = Position_Read(sr); }
			if (st == "MarkEnd---") { break; }
		}
		return mk;
	}

	//***
	//＜Project＞
	public static void ViewParam_Write(StreamWriter sw, ViewParams pro)
	{
		// Every field is written each time; two-value tags take width then height.
		sw.WriteLine("Project------");
		sw.WriteLine("FPS");
		sw.WriteLine(pro.FPS);
		sw.WriteLine("Core");
		sw.WriteLine(pro.W);
		sw.WriteLine(pro.H);
		sw.WriteLine("ViewBlank");
		sw.WriteLine(pro.BlankW);
		sw.WriteLine(pro.BlankH);
		sw.WriteLine("OutBlank");
		sw.WriteLine(pro.OutBlankW);
		sw.WriteLine(pro.OutBlankH);

		sw.WriteLine("ProjectEnd------");
	}
	public static ViewParams ViewParam_Read(StreamReader sr)
	{
		// A value that fails to parse keeps the default, and its tag still consumes the value
		// lines.
		ViewParams pro = ViewParams.Default;
		for (string s = sr.ReadLine(); s != null; s = sr.ReadLine())
		{
			if (s == "FPS")
			{
				s = sr.ReadLine();
				try
				{
					pro.FPS = float.Parse(s);
				}
				catch { }
			}
			if (s == "Core")
			{
				s = sr.ReadLine();
				try
				{
					pro.W = int.Parse(s);
				}
				catch { }
				s = sr.ReadLine();
				try
				{
					pro.H = int.Parse(s);
				}
				catch { }
			}
			if(s == "ViewBlank")
			{
				s = sr.ReadLine();
				try
				{
					pro.BlankW = int.Parse(s);
				}
				catch { }
				s = sr.ReadLine();
				try
				{
					pro.BlankH = int.Parse(s);
				}
				catch { }
			}
			if (s == "OutBlank")
			{
				s = sr.ReadLine();
				try
				{
					pro.OutBlankW = int.Parse(s);
				}
				catch { }
				s = sr.ReadLine();
				try
				{
					pro.OutBlankH = int.Parse(s);
				}
				catch { }
			}
			if (s == "ProjectEnd------") { break; }
		}
		return pro;
	}

	//***	
	//*
	public static void Pallet_Save(StreamWriter sw, PalletInfo run)
	{
	sw.WriteLine("PaletteSetting---");
	// Each setting is written only when non-null; Pallet_Load leaves absent ones as a new
	// PalletInfo has them.
	if (run.PalletName != null)
	{
		sw.WriteLine("PaletteName");
		sw.WriteLine(run.PalletName);
	}
	if (run.AddCode != null)
	{
		sw.WriteLine("OptionCode");
		sw.WriteLine(run.AddCode);
	}
	if (run.Pattern != null)
	{
		sw.WriteLine("Pattern");
		sw.WriteLine(run.Pattern);
	}
	sw.WriteLine("PaletteSettingEnd---");
	}//SFW
	public static PalletInfo Pallet_Load(StreamReader sr)
	{
	PalletInfo pl;pl = new PalletInfo();
	for(string st = sr.ReadLine();st != null;st = sr.ReadLine())
	{
	if (st == "PaletteName") { pl.PalletName = sr.ReadLine(); }
	if (st == "OptionCode") { pl.AddCode = sr.ReadLine(); }
	if (st == "Pattern") { pl.Pattern = sr.ReadLine(); }
	if (st == "PaletteSettingEnd---") { break; }
	}
	return pl;
	}


	//path
	public static void PathWrite(StreamWriter sw,string current,string target)
	{
		// Writes "Here" when target is current's directory, "Relative" plus the remainder when
		// target lies below it, otherwise the absolute target. A path without extension counts as
		// a directory.
		string path = null, dir = null;
		string lastPart = null;
		string nowDir = _GetDirectory(current);
		if (_IsDirectory(target))
		{
			if (nowDir == target)
			{
				sw.WriteLine("Here");
				return;
			}
			path = "";
			dir = target;
		}
		else
		{
			path = Path.GetFileName(target);
			dir = Path.GetDirectoryName(target);
		}
		// Climbs target's directories, prepending each name, until one equals nowDir ignoring case
		// or the root is passed; e.g. current C:\p\a.ln and target C:\p\img\x.png: "x.png" under
		// C:\p\img, then "img\x.png" under C:\p, which matches.
		while (true)
		{
			if (string.IsNullOrEmpty(dir)) { break; }
			if (string.Compare(nowDir, dir, true) == 0)
			{
				lastPart = path;
				break;
			}
			string hen = path.Length == 0 ? "" : "\\" + path;
			path = Path.GetFileName(dir) + hen;
			dir = Path.GetDirectoryName(dir);
		}
		if (lastPart == null) { sw.WriteLine(target); return; }
		sw.WriteLine("Relative");
		sw.WriteLine(lastPart);
		return;
	}
	public static string PathRead(StreamReader sr,string current)
	{
		// "Here" gives current's directory, "Relative" joins the next line to it, and any other
		// line is returned as an absolute path.
		string id = sr.ReadLine();
		{
			if (id == "Here")
			{
				string here = _GetDirectory(current);

				return here;
			}
			if (id == "Relative")
			{
				string re = sr.ReadLine();
				//read
				var isDir = _IsDirectory(re);
				//base
				var baseC = _GetDirectory(current);
				// A relative part ending in a separator is trimmed to its directory before
				// joining.
				if (Path.GetFileName(re).Length == 0) { re = re.Length == 0 ? "" : Path.GetDirectoryName(re);}
				var rein = re.Length == 0 ? "" : "\\" + re;
				var rebase = baseC + rein;

				// When the joined file is missing, every file under the base directory is searched
				// and the first with the same name wins; e.g. missing "img\x.png" but present
				// C:\q\old\x.png returns that. Otherwise the joined path is returned even if
				// missing.
				if (!isDir && !File.Exists(rebase))
				{
					var dws = Directory.GetFiles(baseC,"*",SearchOption.AllDirectories);
					var fn = Path.GetFileName(re);
					foreach (var item in dws)
					{
						if (Path.GetFileName(item) == fn)
						{
							return item;
						}
					}
				}
				return rebase;
			}
			return id;
		}
	}
	private static string _GetDirectory(string current)
	{
		string dir = null;
		if (_IsDirectory(current)) { dir = current; }
		else { dir = Path.GetDirectoryName(current); }
		return dir;
	}
	/// <summary>
	/// Only the extension decides: "C:\p\README" counts as a directory and "C:\p\v1.0" as a file.
	/// </summary>
	private static bool _IsDirectory(string path)
	{
		string ex = Path.GetExtension(path);
		if (ex.Length == 0) { return true; }
		return false;
	}
}//SaveLoad
}//namespace
