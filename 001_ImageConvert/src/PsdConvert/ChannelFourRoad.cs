/*
 * Splits a 4-bytes-per-pixel buffer into four per-row planes and packs each row with
 * PackBits-style run-length encoding for PSD layer channels. Operation feeds the bytes one at a
 * time into ChainChain, whose per-row FourChain rotates through four nodes, so consecutive bytes
 * land in B, G, R and A, and a row is complete after w pixels. CreateChannels then adds four
 * channel records to the layer in B, G, R, Alpha order, matching plane indexes 0 to 3, and gives
 * each one its rows encoded by RLECreate2.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace PsdConvert {
	/// <summary>
	/// 4チャンネルの４つの道を作るクラス
	/// </summary>
	class ChannelFourRoad {
		/// <summary>ビットマップから道へ</summary>
		internal void Operation (LayerData ly, byte[] bitmap) {
			int w = ly.W;
			int h = ly.H;
			// A width of at least 1 keeps every row non-empty, which RLECreate2 needs because it
			// reads prime[0] before any length check. A zero-size layer still gets its four channel
			// records, each channel's data being only its 2-byte compression value.
			if (w < 1 || h < 1) { ly.channels.AddRange (new ChannelData[] { new B_Channel (ly), new G_Channel (ly), new R_Channel (ly), new Alpha_Channel (ly) }); return; }
			if (bitmap == null) { return; }

			// カラーチャンネルを４つ用意
			ChainChain cc = new ChainChain (h, w);

			// set input data
			for (int i = 0; i < bitmap.Length; i++) {
				// After the last row fills, Now becomes null because that row has no NextChain, so
				// the bitmap must hold no more than w*h*4 bytes.
				cc.SetByte (bitmap[i]);
			}

			// create psd channel data
			CreateChannels(ly, cc);
		}

		/// <summary>ラインから４チャンネルを作る</summary>
		private void CreateChannels (LayerData ly, ChainChain cc) {
			// create clannel
			B_Channel bc = new B_Channel (ly);
			ly.channels.Add (bc);
			G_Channel gc = new G_Channel (ly);
			ly.channels.Add (gc);
			R_Channel rc = new R_Channel (ly);
			ly.channels.Add (rc);
			Alpha_Channel ac = new Alpha_Channel (ly);
			ly.channels.Add (ac);
			
			// RGBA線を作り変更
			byte[][] bb = cc.GetBitLines (0);
			bc.SetDirectRLE (
				CreateRLEs (bb));
			byte[][] gg = cc.GetBitLines (1);
			gc.SetDirectRLE (
				CreateRLEs (gg));
			byte[][] rr = cc.GetBitLines (2);
			rc.SetDirectRLE (
				CreateRLEs (rr));
			byte[][] aa = cc.GetBitLines (3);
			ac.SetDirectRLE (
				CreateRLEs (aa));
		}

		private byte[][] CreateRLEs (byte[][] lines) {
			byte[][] re = new byte[lines.Length][];
			for (int i = 0; i < re.Length; i++) {
				re[i] = RLECreate2 (lines[i]);
			}
			return re;
		}

		/// <summary>
		/// PSDのRLEを直接つくる
		/// </summary>
		private static byte[] RLECreate2 (byte[] prime) {
			//PSDの最大が128なのでそれで初期化しておく
			MemoryStream ms = new MemoryStream ();
			BinaryWriter bw = new BinaryWriter (ms);

			int pne = 0; // 検査中の元bit
			// Each pass gathers one packet into box. Count mode collects bytes equal to box[0]; if
			// the second byte differs, the pass switches to Zero mode, which collects literals
			// until a byte equals the one before it. The byte that ends a packet is not consumed,
			// because len is cut back and pne isn't advanced, so that byte starts the next packet.
			do {
				RLEMode rm = RLEMode.Count; // 初期はカウント
				int len = 0; // 一時データのlength
				// The 128 slots cap a packet at 128 source bytes, so run headers stay within
				// 129..255 and literal headers within 0..127.
				byte[] box = new byte[128]; // ヘッド含みで128byteまで

				for (int r = 0; r < box.Length; r++) {
					// 一時格納箱の一時的なendの位置
					len = r + 1;

					if (r == 0) {
						// 0番はなかに何も入っていないので格納しチェック飛ばす
						box[0] = prime[pne];
					} else {
						if (rm == RLEMode.Count) {
							// 今調べているやつが先頭と一緒だったらカウントのまま進む
							if (prime[pne] == box[0]) {
							} else if (r == 1) {
								rm = RLEMode.Zero;
								// とりあえず一時箱に格納
								box[r] = prime[pne];
							} else {
								// カウントモードの場合は
								// 先頭と一緒ではなかった場合endを外す
								len--;
								break;
							}
						} else {
							// カウントモードでなければ
							if (prime[pne] != box[r - 1]) {
								// 前段と今調べているやつが同じでなければ進む
								box[r] = prime[pne];
							} else {
								// 前段と今回調べているやつが同じだったらend
								len--;
								break;
							}
						}
					}

					// 終わり
					pne++;
					if (pne == prime.Length) {
						break;
					}
				}
				// これで一時的なパックができてるでしょうよ

				if (rm == RLEMode.Count && 1 < len) {
					// カウントモードの場合
					// カウントのみの指定
					bw.Write ((byte)(257 - len));
					// 値の指定
					bw.Write (box[0]);
				} else {
					// コピーモードまたはゼロモードの場合
					// コピーのみ分だけ
					bw.Write ((byte)(len - 1));
					// Traced example: the row 5,5,5,7,8 gives a run of three, written FE 05
					// (257-3=254), and then a literal of two, written 01 07 08.
					bw.Write (box, 0, len); // lenは同じ
				}
			} while (pne != prime.Length);
			
			byte[] re = ms.ToArray ();
			bw.Close ();
			return re;
		}

		#region class

		/// <summary>4BPP対応の固定長のリングリスト</summary>
		class ChainChain {
			internal ChainChain (int h, int w) {
				cs = new FourChain[h];
				for (int i = 0; i < cs.Length; i++) {
					cs[i] = new FourChain (w);
				}
				for (int i = 0; i < cs.Length - 1; i++) {
					cs[i].NextChain = cs[i + 1];
				}
				Now = cs[0];
			}

			FourChain[] cs = null;

			FourChain Now = null;
			internal void SetByte (byte b) {
				Now.SetByte (b);
				if (Now.End) {
					Now = Now.NextChain;
				}
			}

			internal byte[][] GetBitLines (int bit) {
				byte[][] re = new byte[cs.Length][];
				for (int i = 0; i < cs.Length; i++) {
					re[i] = cs[i].GetLine (bit);
				}
				return re;
			}
		}

		/// <summary>BGRA４つの４つの固定長のリングリスト</summary>
		class FourChain {
			/// <summary>入力ポジション</summary>
			int index = 0;
			/// <summary>入力最大</summary>
			int max = 0;
			/// <summary>現在の位置</summary>
			Node Now;
			Node StartNode;
			internal FourChain NextChain = null;
			/// <summary>終わりまで埋まったらtrue</summary>
			internal bool End = false;
			Node[] array;
			/// <summary>
			/// The column index advances only when the cycle returns to B. For example, with len=2,
			/// bytes b0..b7 become B=[b0,b4], G=[b1,b5], R=[b2,b6] and A=[b3,b7], and End is set
			/// after b7.
			/// </summary>
			internal void SetByte (byte b) {
				Now.Line[index] = b;
				// 次の入力へ
				Now = Now.Next;
				//次の読みが終わったら１進める
				if (Now == StartNode) {
					index++;
					//終わり
					if (index == max) {
						End = true;
					}
				}
			}

			Node B = new Node ();
			Node G = new Node ();
			Node R = new Node ();
			Node A = new Node ();

			internal FourChain (int len) {
				// 各線の生成
				B.Line = new byte[len];
				G.Line = new byte[len];
				R.Line = new byte[len];
				A.Line = new byte[len];

				B.SetPN (G);
				G.SetPN (R);
				R.SetPN (A);
				A.SetPN (B);

				array = new Node[]{B, G, R, A};
				Now = B;
				StartNode = B;
				max = len;
			}

			internal byte[] GetLine (int bit) {
				return array[bit].Line;
			}
		}

		class Node {
			internal byte[] Line;
			internal Node Next;
			internal void SetPN (Node n) {
				Next = n;
			}
		}
		#endregion
	}

	/// <summary>
	/// 出来が悪かった
	/// 4チャンネルの４つの道を作るクラス
	/// </summary>
	class ChannelFourRoad2 {
		byte[][] AData;

		/// <summary>ビットマップから道へ</summary>
		internal void Operation (LayerData ly, byte[] bitmap) {
			int w = ly.W;
			int h = ly.H;
			if (w < 1 || h < 1) { return; }
			if (bitmap == null) { return; }

			AData = new byte[h][];

			// set input data
			for (int i = 0; i < h; i++) {
				for (int j = 0; j < w; j++) {
					// A
					int idx = (i * w + j) * 4;
					byte alpha = bitmap[idx + 3];
				}
			}
		}

		class FourCs {
			internal void Reset () {
				As.Clear ();
				Rs.Clear ();
			}
			
			List<byte> As = new List<byte> ();
			List<byte> Rs = new List<byte> ();
		}
	}
}
