/*
 * Turns a flat list of layers, in which a folder-start entry (IsUnder) and a matching closing
 * entry (IsTop) bracket nested layers, into a tree of IceBank and IceData, guided by a ReadBlock
 * that describes what to expect. Assign either repeats one cycle block over every layer or pairs
 * the top-level entries with the block's child blocks, and TryGetOneData consumes one layer or one
 * whole folder per call, recursing into Assign for folder contents. A ReadState struct carries the
 * alpha-skip, cube and label-suppression flags down the recursion by value, and progress marks are
 * appended to an optional label.
 */
using System;
using System.Collections.Generic;

using System.Linq;
using System.Windows.Forms;
using PsdConvert;
using IceDatas;

/*
 * タイトルは…5色で表されていない。
 * ロード時点で、5色で表されているかどうかが判断できないといけない。
 * 
 */

namespace ImageConvert.BankLoad
{
    public static class BankLoader
    {
        /// <summary>
        /// Public entry point; starts with every ReadState flag false.
        /// </summary>
        public static IceBank Assign(
                        List<LayerData> Layers,
                        ReadBlock Block,
                        Label lb)
        {return Assign(Layers, Block, lb, new ReadState());}


        /// <summary>
        /// Layersを引き出して、Blockの情報で読み直す。　
        /// 
        /// 　男：ラベルが短いとき読み込みと、男：の形式を互いにする。
        /// 　女：データをネストしてよむ。
        /// 　アイコン：直列	（データ）を並べる
        /// 　パーツバンク：並列の込み入ったやつ。Anything!こーどすごい複雑だよ？（ぷるぷる
        /// 　パーツ：直列
        /// 　ガワ：でーた
        /// 
        /// *1↑事実上の繰り返し　俺？おれは？
        /// </summary>
        static IceBank Assign(
                        List<LayerData> Layers,
                        ReadBlock Block,
                        Label lb,
                        ReadState state)
        {
            IceBank io = new IceBank();
            // Cycle mode is used when the block reads as a single repeated item and is not a line
            // item.
            bool cycleflag = Block.ReadCountIsOne;
            if (Block.IsLineItem) { cycleflag = false; }
            
            if (Block.ViewName != null)
            {
                // The view name is shown once and then cleared on the block, so a later Assign
                // with the same block does not print it again.
                LabelCheckAndText(lb, Block.ViewName);
                Block.ViewName = null;
            }

            
            //繰り返してみる
            if (cycleflag)
            {
                Block = Block.GetCycle();
                // In cycle mode AlphaSkip is true, so any layer whose opacity is not 255 is
                // skipped by Exclude.
                state.AlphaSkip = cycleflag;
                state.CubeBlockReading = Block.IsCubeItem;
                
                int i = 0;
                // TryGetOneData always advances i, past a whole folder when it meets one, so this
                // loop ends.
                while (i<Layers.Count)
                { TryGetOneData(Layers, ref i, Block, lb, io, state); }
                
            }
            else
            {
                //ブロックから、直接読み込む。（*1）
                List<ReadBlock> Blocks = Block.InDatas;
                // TopI holds the index of each top-level layer or folder start; blocks and indices
                // are walked from the back when IsFrontShift is false.
                List<int> TopI = LayersMarkingList(Layers);
                if (!(Block.IsFrontShift)) 
                { Blocks.Reverse(); TopI.Reverse(); }
            
                // Stops when blocks run out or no top-level entries remain, so leftover layers or
                // leftover blocks are simply not read.
                for (int i = 0; i < Blocks.Count && TopI.Count>0; )
                {
                    //フォルダからデータを抜く
                    int Pindex = TopI[0]; TopI.RemoveAt(0);

                    //ブロックと、
                    ReadBlock ReadThis = Blocks[i];
                    if (ReadThis == null) { ReadThis = ReadBlockSub.DummyBlock; }
                    state.AlphaSkip = cycleflag;
                    state.CubeBlockReading = ReadThis.IsCubeItem;
                    // An excluded entry uses up its index but not its block, so the same block is
                    // tried on the next entry. Example: blocks B0, B1 and entries 0, 2, 3 with
                    // entry 0 excluded: B0 reads entry 2 and B1 reads entry 3.
                    bool getted = TryGetOneData(Layers, ref Pindex,
                                                        ReadThis, lb, io,state);
                    //読みこんだ時にだけインクリメントする
                    if (getted)
                    { i++; }
                }
                

                // Undoes the backward walk so Datas ends up in layer order.
                if (!(Block.IsFrontShift))
                { io.Datas.Reverse(); }
            }
            return io;
        }
        


        /// <summary>
        /// IceDataを一個ロードして、パレットに乗せる。ラベルに戻る。
        /// </summary>
        /// <returns>読み込んだかどうか。</returns>
        static bool TryGetOneData(
                            List<LayerData> PrimeLayers,
                            ref int I,
                            ReadBlock ChildBlock,
                            Label lb,
                            IceBank dataInBank,
                            ReadState state)
        {
            // Flags are copied before the folder branch may set NotStateText, so the label marks
            // at this level are still written.
            bool AlphaSkip = state.AlphaSkip;
            bool b = state.CubeBlockReading;
            bool f = !state.NotStateText;

            IceData data = null;
            bool flag = false;
            LayerData layerData = PrimeLayers[I];
            List<LayerData> folderData = null;
            //読みこみ位置がたとへぇしたであるかどうか
            if (layerData.IsTop) { throw new Exception(); }
            if (layerData.IsUnder)
            { layerData = LayersExtract(PrimeLayers, ref I, out folderData); }
            //フォルダからデータを出す
                        
            if (!(Exclude(layerData, AlphaSkip)))
            {
                // An accepted entry always adds one item to the bank, null when the block has
                // nothing to read, so positions in Datas stay aligned with the blocks.
                if (ChildBlock.IsHaveRead)
                {
                    if (folderData == null)
                    { data = IceData.DataFromLy(layerData); }
                    else
                    {
                        //ここで、2色状態であることを検知できるわけネ。
                        //2色状態を抜け出す条件として、
                        //データの抽出を深くネストして調べればよいのでは。

                        //一応、パレットにラベルを書く処理で、見るものとそうでないものを
                        //組み込んでおく。
                        if(b) { state.NotStateText=true;}

                        // NotStateText is set on this call's copy of the struct, so it silences
                        // marks only inside this folder's recursion, not for later siblings.
                        IceBank folderBank = Assign(folderData, ChildBlock, lb, state);
                        //名前と不透明度等をバンクにも書いておく。
                        folderBank.InfoSet(layerData, false); 
                        data = folderBank;
                    }
                    dataInBank.Datas.Add(data); 

                    if (b)
                    {
                        // ■ marks a read cube item, □ an accepted entry with no data (written
                        // whatever the cube flag), and _ an excluded cube entry.
                        if (f) { LabelCheckAndText(lb, "■"); }
                    }
                }
                else
                {
                    //中身がないので、空データ。
                    dataInBank.Datas.Add(null);

                    if (f) { LabelCheckAndText(lb, "□"); }
                }
                flag = true;
            }
            else
            { 
                if (b)
                {
                    if (f) { LabelCheckAndText(lb, "_"); }
                }
                flag = false;
            }
            // Steps past the plain layer, or past the folder's closing entry on which
            // LayersExtract left I.
            I++;

            return flag;
        }

        /// <summary>
        /// 先頭の上フォルダから、データを取り出す。
        /// アイテムバンク、フォルダバンクもぷるぷるしない。
        /// ↑もう変える必要ないと思う。
        /// </summary>
        static LayerData LayersExtract(
                            List<LayerData> PrimeLayers,
                            ref int I,
                            out List<LayerData> GetLayers)
        {
            // Starts just after the folder start and copies entries up to the matching closing
            // entry, counting nested folders so inner closings are kept as content; a missing
            // closing entry throws.
            I++;
            GetLayers = new List<LayerData>();

            byte NestCount = 0;

            while (I < PrimeLayers.Count)
            {
                LayerData sub = PrimeLayers[I];
                if (sub.IsTop)
                {
                    if (NestCount == 0)
                    { return sub; }
                    else
                    { NestCount--; }
                }
                if (sub.IsUnder) { NestCount++; }
                GetLayers.Add(sub);
                I++;
            }
            //見つからなかった。
            throw new Exception();
        }


        /// <summary>
        /// 最上位のレイヤー群の、それぞれの位置をマーク。
        /// </summary>
        /// <param name="PrimeLayers"></param>
        static List<int> LayersMarkingList(List<LayerData> PrimeLayers)
        {
            List<int> li = new List<int>();

            byte NestCount = 0;
            // Example: entries A, start, B, close, C give [0, 1, 4]. A closing entry with no open
            // folder throws.
            for (int i = 0; i < PrimeLayers.Count; i++)
            {
                LayerData data = PrimeLayers[i];
                if (data.IsTop)
                {
                    if (NestCount > 0)
                    { NestCount--; }
                    else
                    { throw new Exception(); }
                }
                else if (data.IsUnder)
                {
                    if (NestCount == 0)
                    { li.Add(i); }
                    NestCount++;
                }
                else
                {
                    if (NestCount == 0)
                    { li.Add(i); }
                }
            }
            return li;
        }

        /// <summary>
        /// 読み込まない層かどうかを示す。。
        /// </summary>
        public static bool Exclude(LayerData data, bool AlphaSkip)
        {
            // Order matters: a layer named omit is always skipped, one named timo is always read
            // even if clipped or translucent, and otherwise clipped layers, and with AlphaSkip any
            // layer below full opacity, are skipped.
            if(data.Name=="omit"){ return true; }
            if(data.Name=="timo"){ return false; }
            if (data.Clipping == true) { return true; }
            if (AlphaSkip && data.Opacity != 255)
            { return true; }
            return false;
        }


        /// <summary>
        /// A null label is allowed, as MirrorLoad passes; Refresh repaints at once so marks appear
        /// while loading continues.
        /// </summary>
        static void LabelCheckAndText(Label lb,string st)
        {
            if (lb == null)
            { return; }
            lb.Text += st;
            lb.Refresh();
        }




        /// <summary>
        /// 3けた目185の左右反対データを作成する。
        /// </summary>
        /// <param name="Layers"></param>
        /// <returns></returns>
        public static IceBank MirrorLoad(List<LayerData> Layers)
        {
            // Reads every top-level entry with a new ReadBlock(true), fresh state and no label;
            // excluded entries add nothing, and pindex is a copy so the loop index is unaffected.
            IceBank io = new IceBank();

            List<int> TopI = LayersMarkingList(Layers);
            for (int i = 0; i < TopI.Count; i++)
            {
                int pindex = TopI[i];
                ReadBlock rb = new ReadBlock(true);
                TryGetOneData(Layers, ref pindex, rb, null, io, new ReadState());
            }
            
            return io;
        }

        /// <summary>
        /// 読み込みフラグが変わったので。
        /// </summary>
        struct ReadState
        {
            /// <summary>
            /// Being a struct, each call receives its own copy, so flags set deep in the recursion
            /// never flow back to the caller.
            /// </summary>
            public bool AlphaSkip;
            public bool CubeBlockReading;
            public bool NotStateText;
        }
    }
}
