/*
 * Provides a window where dropped .txt files are collected in a list, given a title and comment,
 * reordered or deleted with the keyboard, and then packed into gblib.bin. The list view is the
 * only store of entries, and other methods read its columns by fixed index: 1 title, 2 comment, 3
 * size, 4 full path. The Output handler lays the texts out as 30-column, 12-line pages over 16 KB
 * bank windows to find where each page starts. It writes a header table, the raw text bytes and
 * per-file page tables, then asks RomBuilder to prepend the chosen font reader image and fix the
 * checksums. The static counters are shared by the drop and delete handlers only.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace GBLibMaker
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Count of list entries, raised on each accepted drop, lowered by RemoveTxt and shown in
        /// label1.
        /// </summary>
        public static long  NumOfText=0;
        /// <summary>
        /// Sum of file lengths in bytes; RemoveTxt subtracts the Size column of the removed row, so
        /// the two stay in step.
        /// </summary>
        public static long  SizeOfText=0;
        /// <summary>
        /// Columns per line in byte units: a single-byte character takes one column and a
        /// double-byte character takes two.
        /// </summary>
        public static int MaxTextX=30;
        /// <summary>
        /// Lines per page; reaching this count during layout records the start of a new page.
        /// </summary>
        public static int MaxTextY=12;
        /// <summary>
        /// Highest bank number allowed for the last page start found by the layout pass.
        /// </summary>
        public static int MaxBank = 111;

        public Form1()
        {
            InitializeComponent();
        }

        private void button1_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
 
            // Details view is needed for the column headers added below to show.
            listView1.View = View.Details;

 
            listView1.FullRowSelect = true;
 
            listView1.MultiSelect = false;

            // Column order matters because SubItems are read by index elsewhere: 0 name, 1 title,
            // 2 comment, 3 size, 4 full path.
            listView1.Columns.Add("File Name", 80, HorizontalAlignment.Left);
            listView1.Columns.Add("Title (Max 30 bytes)", 120, HorizontalAlignment.Left);
            listView1.Columns.Add("Comment (Max 30 bytes)", 120, HorizontalAlignment.Left);
            listView1.Columns.Add("Size", 40, HorizontalAlignment.Left);
            listView1.Columns.Add("Full Path", 100, HorizontalAlignment.Left);

            // Starts with one font chosen, so Output picks a reader image unless the user changes
            // it.
            radioButton1.Checked = true;

        }

        private void listView1_DragEnter(object sender, DragEventArgs e)
        {
            // Accepts the drag as a copy only when it carries a file-drop list; any other data is
            // refused.
            e.Effect = e.Data.GetData(DataFormats.FileDrop) == null ? DragDropEffects.None : DragDropEffects.Copy;
        }

        private void listView1_DragDrop(object sender, DragEventArgs e)
        {
            // Each dropped path is handled on its own, and the same file dropped twice gets two
            // rows.
            foreach (string FileName in (string[])e.Data.GetData(DataFormats.FileDrop))
            {
                System.IO.FileInfo fi = new System.IO.FileInfo(FileName);
                // The extension is lower-cased first, so ".TXT" is also accepted.
                if (fi.Extension.ToLower() != ".txt") continue;
                ListViewItem item = new ListViewItem();
                item.Text = System.IO.Path.GetFileName(FileName);
                // Title and comment start empty and are filled through the two text boxes.
                item.SubItems.Add("");
                item.SubItems.Add("");
                // Length is kept as text so RemoveTxt can parse it back when the row is deleted.
                item.SubItems.Add(fi.Length.ToString());
                // Output reads and copies the file from this full path.
                item.SubItems.Add(System.IO.Path.GetFullPath(FileName));
                listView1.Items.Add(item);
                NumOfText++;
                SizeOfText += fi.Length;
                label1.Text = NumOfText.ToString() + "texts";
                label2.Text = SizeOfText.ToString() + " bytes";
            }
        }

        private void Form1_KeyDown(object sender, KeyEventArgs e)
        {

        }

        //ソート
        private void listView1_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {

            // With no rows there is nothing to delete or move.
            if (listView1.Items.Count == 0)
            {
                return;
            }
            // Delete removes the selected row, and Up or Down swaps it with its neighbour.
            if (e.KeyCode == Keys.Delete)
            {
                RemoveTxt();
            }
            if (e.KeyCode == Keys.Up)
            {
                ExchangeTxtUp();
            }
            if (e.KeyCode == Keys.Down)
            {
                ExchangeTxtDown();
            }
        }

        //項目を削除する
        private void RemoveTxt()
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            // MultiSelect is off, so at most one row is selected and this index is 0.
            int index = listView1.SelectedItems.Count - 1;
            NumOfText--;
            // Subtracts the removed row's Size column so the byte total matches the remaining
            // rows.
            SizeOfText -= Int64.Parse(listView1.SelectedItems[index].SubItems[3].Text);
            listView1.Items.RemoveAt(listView1.SelectedItems[index].Index);
            label1.Text = NumOfText.ToString() + "texts";
            label2.Text = SizeOfText.ToString() + " bytes";
        }

        //項目を上に移動する
        private void ExchangeTxtUp()
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            int index;
            index = listView1.SelectedItems[0].Index;
            // The first row has nothing above it to swap with.
            if (index == 0) return;

            string Tmp_s1, Tmp_s2, Tmp_s3, Tmp_s4;
            string Tmp1, Tmp2, Tmp3, Tmp4, Tmp5, Tmp6;

            // Rows are swapped by copying the text of all five columns rather than moving items;
            // leaving any column out would mix two files' data in one row.
            Tmp1 = listView1.Items[index].Text;
            Tmp2 = listView1.Items[index - 1].Text;
            Tmp3 = listView1.Items[index].SubItems[1].Text;
            Tmp4 = listView1.Items[index - 1].SubItems[1].Text;
            Tmp5 = listView1.Items[index].SubItems[2].Text;
            Tmp6 = listView1.Items[index - 1].SubItems[2].Text;
            Tmp_s1 = listView1.Items[index].SubItems[3].Text;
            Tmp_s2 = listView1.Items[index - 1].SubItems[3].Text;
            Tmp_s3 = listView1.Items[index].SubItems[4].Text;
            Tmp_s4 = listView1.Items[index - 1].SubItems[4].Text;

            listView1.Items[index - 1].Text = Tmp1;
            listView1.Items[index].Text = Tmp2;
            listView1.Items[index - 1].SubItems[1].Text = Tmp3;
            listView1.Items[index].SubItems[1].Text = Tmp4;
            listView1.Items[index - 1].SubItems[2].Text = Tmp5;
            listView1.Items[index].SubItems[2].Text = Tmp6;
            listView1.Items[index - 1].SubItems[3].Text = Tmp_s1;
            listView1.Items[index].SubItems[3].Text = Tmp_s2;
            listView1.Items[index - 1].SubItems[4].Text = Tmp_s3;
            listView1.Items[index].SubItems[4].Text = Tmp_s4;
        }

        //項目を下に移動する
        private void ExchangeTxtDown()
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            int index;
            index = listView1.SelectedItems[0].Index;
            // The last row has nothing below it to swap with.
            if (index == (listView1.Items.Count - 1)) return;

            string Tmp_s1, Tmp_s2, Tmp_s3, Tmp_s4;
            string Tmp1, Tmp2, Tmp3, Tmp4 , Tmp5 , Tmp6;

            Tmp1 = listView1.Items[index].Text;
            Tmp2 = listView1.Items[index + 1].Text;
            Tmp3 = listView1.Items[index].SubItems[1].Text;
            Tmp4 = listView1.Items[index + 1].SubItems[1].Text;
            Tmp5 = listView1.Items[index].SubItems[2].Text;
            Tmp6 = listView1.Items[index + 1].SubItems[2].Text;    
            Tmp_s1 = listView1.Items[index].SubItems[3].Text;
            Tmp_s2 = listView1.Items[index + 1].SubItems[3].Text;
            Tmp_s3 = listView1.Items[index].SubItems[4].Text;
            Tmp_s4 = listView1.Items[index + 1].SubItems[4].Text;

            listView1.Items[index + 1].Text = Tmp1;
            listView1.Items[index].Text = Tmp2;
            listView1.Items[index + 1].SubItems[1].Text = Tmp3;
            listView1.Items[index].SubItems[1].Text = Tmp4;
            listView1.Items[index + 1].SubItems[2].Text = Tmp5;
            listView1.Items[index].SubItems[2].Text = Tmp6;           
            listView1.Items[index + 1].SubItems[3].Text = Tmp_s1;
            listView1.Items[index].SubItems[3].Text = Tmp_s2;
            listView1.Items[index + 1].SubItems[4].Text = Tmp_s3;
            listView1.Items[index].SubItems[4].Text = Tmp_s4;
        }


        //出力ボタン
        private void button2_Click(object sender, EventArgs e)
        {

            int NumOfFiles = listView1.Items.Count;

            if (NumOfFiles == 0)
            {
                return;
            }

            // Header size: two bytes for the count, then 72 per file (four 16-bit fields, a
            // 32-byte title and a 32-byte comment); for 3 files this is 3*72+2 = 218.
            int Tmp_Size = NumOfFiles * 18 * 4 + 2;

            // Positions are addresses in the 0x4000-0x7FFF bank window, with banks counted from
            // the start of gblib.bin. Address a in bank b is file offset b*0x4000 + a - 0x4000, so
            // bank 2, 0x4010 is offset 0x8010.
            Tmp_Size += 16 * 1024;

            // Bank and address of the next byte, carried across all files so texts are packed back
            // to back.
            int Tmp_Bank = 0;

            // NumOfPages[i] is the index of the last page start; Bank and Abs hold the bank and
            // address of each page start, with row 0 being the file's start.
            int[] NumOfPages = new int[NumOfFiles];
            int[] SizeOfFiles = new int[NumOfFiles];
            int[,] Bank = new int[NumOfFiles, 256 * 256];
            int[,] Abs = new int[NumOfFiles, 256 * 256];

           

            //文書数チェック
            if (NumOfFiles > 127)
            {
                // More than 127 entries aborts before anything is written.
                MessageBox.Show("文書の数が多すぎます。");
                return;
            }
            if (NumOfFiles == 0)
            {
                return;
            }

            //書込み・改ページ情報作成
            for (int i = 0; i < NumOfFiles; i++)
            {
                // Reads the full path column.
                string FileName = listView1.Items[i].SubItems[4].Text;

                //ファイル存在チェック
                if (System.IO.File.Exists(FileName) == false)
                {
                    // A missing file ends the handler before gblib.bin is created.
                    return;
                }


                // Each character is decoded as Shift-JIS and encoded back below to learn whether
                // it takes one or two bytes.
                System.IO.StreamReader InFile = new System.IO.StreamReader(FileName, Encoding.GetEncoding("Shift-JIS"));


                Encoding E = Encoding.GetEncoding("Shift_JIS");

                int c;
                int X = 0;
                int Y = 0;
                NumOfPages[i] = 0;
                // Page 0 of this file begins where the previous file ended.
                Bank[i, 0] = Tmp_Bank;
                Abs[i, 0] = Tmp_Size;


                while (InFile.EndOfStream != true)
                {
                    c = InFile.Read();
                    byte[] codes;

                    codes = E.GetBytes(Convert.ToChar(c).ToString());
                    int cl = codes.Length;

                    //１byte文字の場合
                    if (cl == 1)
                    {

                        //バンクが一杯の場合は次のバンクへ
                        if (Tmp_Size == 16 * 1024 * 2)
                        {
                            // When the next address reaches 0x8000, the byte goes to 0x4000 of the
                            // next bank, and after counting it the next address is 0x4001.
                            Tmp_Size = 16 * 1024;
                            Tmp_Bank++;
                        }

                        Tmp_Size++;
                        // Printable bytes (0x20 and up) take a column; control bytes do not, and
                        // CR (0x0D) ends the line.
                        if (codes[0] >= 0x20) X++;
                        if (codes[0] == 0x0d)
                        {
                            X = 0;
                            Y++;
                        }
                        // A single-byte character that fills column 30 wraps to the next line.
                        if (X == MaxTextX)
                        {
                            X = 0;
                            Y++;
                        }

                    }

                    //2byte文字の場合
                    if (cl == 2)
                    {
                        //バンク（ページ）情報セット

                        int Tmp_Bank1 = Tmp_Bank;
                        // Position before this character, used as the page start if the character
                        // is pushed onto a new page.
                        int Tmp_Size1 = Tmp_Size;

                        //バンクが一杯の場合は次のバンクへ
                        for (int j = 0; j < 2; j++)
                        {
                            // Each of the two bytes is checked on its own, so a double-byte
                            // character may straddle two banks.
                            if (Tmp_Size == 16 * 1024 * 2)
                            {
                                Tmp_Size = 16 * 1024;
                                Tmp_Bank++;
                            }

                            Tmp_Size++;
                        }


                        // With one column left (X is 29) a double-byte character cannot fit, so
                        // the line wraps first; if that wrap fills the page, the new page starts
                        // at this character.
                        if (X == (MaxTextX - 1))
                        {
                            X = 0;
                            Y++;
                            if (Y == MaxTextY)
                            {
                                X = 0;
                                Y = 0;
                                NumOfPages[i]++;
                                Bank[i, NumOfPages[i]] = Tmp_Bank1;
                                Abs[i, NumOfPages[i]] = Tmp_Size1;
                            }
                        }
                        // After the two columns are added, reaching 30 wraps to the next line.
                        X += 2;
                        if (X == MaxTextX)
                        {
                            X = 0;
                            Y++;
                        }

                    }

                    // The page is full, so the next page starts at the next byte; for example, a
                    // CR ending the 12th line records the address right after that CR.
                    if (Y == MaxTextY)
                    {
                        X = 0;
                        Y = 0;
                        NumOfPages[i]++;
                        Bank[i, NumOfPages[i]] = Tmp_Bank;
                        Abs[i, NumOfPages[i]] = Tmp_Size;
                    }
                }
                InFile.Close();

                // Holds the end address of this file's text in the bank window, not its length,
                // because Tmp_Size runs across files; one 100-byte file after a 218-byte header
                // gives 0x4000+318 = 0x413E.
                SizeOfFiles[i] = Tmp_Size;

                //端数が行末で切れていた場合は、最大ページ数を一つ戻す
                if ((X == 0) && (Y == 0))
                {
                    // A text ending exactly at a page end leaves a recorded page with no text, so
                    // it is dropped; an empty file ends with -1 here.
                    NumOfPages[i]--;
                }

            }

            //バンク数が上限を超えたら止める
            if (Bank[NumOfFiles - 1, Math.Max(NumOfPages[NumOfFiles - 1], 0)] > MaxBank)
            {
                // Files are packed in order, so the last file's last page start has the highest
                // bank; Math.Max keeps the index at 0 when that count is -1.
                MessageBox.Show("文書が多すぎて格納できません。");
                return;
            }



            // The page tables are placed right after all texts, starting at the end position of
            // the last one.
            int[] Txt_Bank = new int[NumOfFiles];
            int[] Txt_Size = new int[NumOfFiles];

            int BankSeg = Tmp_Bank;
            int SizeSeg = Tmp_Size;

            //テキスト情報ポインタ
            for (int i = 0; i < NumOfFiles; i++)
            {
                Txt_Bank[i] = BankSeg;
                Txt_Size[i] = SizeSeg;
                // Each table has NumOfPages+1 entries of 3 bytes (bank byte plus 16-bit address).
                SizeSeg = SizeSeg + (NumOfPages[i] + 1) * 3;

                // Passing 0x7FFF moves the pointer into the next bank window; 0x7FF8 plus 12 gives
                // 0x8004, which becomes 0x4004 in the next bank.
                while (SizeSeg > 32767)
                {
                    SizeSeg = SizeSeg - 16 * 1024;
                    BankSeg++;

                }
            }

            // Written to the current directory, and an existing gblib.bin is overwritten.
            System.IO.FileStream File = new System.IO.FileStream("gblib.bin", System.IO.FileMode.Create, System.IO.FileAccess.Write);


            //ファイル数書き込み
            File.WriteByte((byte)NumOfFiles);
            // A zero byte makes the count field two bytes, matching the +2 in the header size.
            File.WriteByte(0);

            for (int i = 0; i < NumOfFiles; i++) //テキスト情報書式：７２バイト
            {
                // Fields are little-endian: page-table bank, page-table address, text end address,
                // last page index.
                File.WriteByte((byte)(Txt_Bank[i] & 0x00ff));
                File.WriteByte((byte)(Txt_Bank[i] >> 8));
                File.WriteByte((byte)(Txt_Size[i] & 0x00ff));
                File.WriteByte((byte)(Txt_Size[i] >> 8));
                File.WriteByte((byte)(SizeOfFiles[i] & 0x00ff));
                File.WriteByte((byte)(SizeOfFiles[i] >> 8));
                File.WriteByte((byte)(NumOfPages[i] & 0x00ff));
                File.WriteByte((byte)(NumOfPages[i] >> 8));


                byte[] codes1;
                codes1 = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(listView1.Items[i].SubItems[1].Text);
                // The title is zero-padded to 32 bytes, and longer text is cut at 32; the text box
                // check keeps it at most 30 bytes.
                for (int j = 0; j < 32; j++)
                {
                    if (j < codes1.Length)
                    {
                        File.WriteByte(codes1[j]);

                    }
                    else
                    {
                        File.WriteByte(0);
                    }
                }

                codes1 = System.Text.Encoding.GetEncoding("Shift_JIS").GetBytes(listView1.Items[i].SubItems[2].Text);
                for (int j = 0; j < 32; j++)
                {
                    if (j < codes1.Length)
                    {
                        File.WriteByte(codes1[j]);

                    }
                    else
                    {
                        File.WriteByte(0);
                    }
                }
            }

            //ファイル書き込み
            for (int i = 0; i < NumOfFiles; i++)
            {
                // Raw bytes are copied unchanged in list order, right after the header, which is
                // where the layout pass counted them from.
                System.IO.FileStream InFile = new System.IO.FileStream(listView1.Items[i].SubItems[4].Text, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                int b;
                while ((b = InFile.ReadByte()) != -1)
                {
                    File.WriteByte((byte)b);
                }
                InFile.Close();
            }

            //改ページ情報書き込み
            for (int i = 0; i < NumOfFiles; i++)
            {
                // j runs up to NumOfPages inclusive, giving the NumOfPages+1 entries reserved
                // above; the bank keeps only its low 8 bits.
                for (int j = 0; j <= NumOfPages[i]; j++)
                {
                    File.WriteByte((byte)(Bank[i, j]));
                    File.WriteByte((byte)(Abs[i, j] & 0x00ff));
                    File.WriteByte((byte)(Abs[i, j] >> 8));
                }
            }
            File.Close();

            //ROMヘッダー書き込みモジュール

            if (radioButton1.Checked == true)
            {
                // The chosen font reader image goes in front of gblib.bin in gblib.gbc.
                RomBuilder.OutPutROM("gblib_naga10.gb");
            }
            if (radioButton2.Checked == true)
            {
                // Both options are checked separately; the default selection in Form1_Load makes
                // one of them apply.
                RomBuilder.OutPutROM("gblib_mplus.gb");
            }

            //ROMチェックサム書き込みモジュール

            if (System.IO.File.Exists("gblib.gbc"))
            {
                // gblib.gbc is produced by OutPutROM, which does nothing without gblib.bin.
                RomBuilder.FixRom("gblib.gbc");
            }
            MessageBox.Show("Complete");
        }

        private void textBox1_TextChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            // The limit counts Shift_JIS bytes, while MaxLength counts characters, so an edit over
            // 30 bytes stays in the box but is not stored in the row.
            int Length = Encoding.GetEncoding("Shift_JIS").GetByteCount(textBox1.Text);
            if (Length <= 30)
            {
                listView1.Items[listView1.SelectedItems[0].Index].SubItems[1].Text = textBox1.Text;
            }
        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            int Length = Encoding.GetEncoding("Shift_JIS").GetByteCount(textBox2.Text);
            if (Length <= 30)
            {
                listView1.Items[listView1.SelectedItems[0].Index].SubItems[2].Text = textBox2.Text;
            }

        }

        private void listView1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
            {
                return;
            }
            // Loads the selected row's title and comment; setting Text raises TextChanged, which
            // writes the same values back.
            string tmp1 = listView1.Items[listView1.SelectedItems[0].Index].SubItems[1].Text;
            string tmp2 = listView1.Items[listView1.SelectedItems[0].Index].SubItems[2].Text;
            textBox1.Text = tmp1;
            textBox2.Text = tmp2;
        }
    }
}
