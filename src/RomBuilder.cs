/*
 * Builds the final Game Boy image in two calls made in order: OutPutROM writes gblib.gbc as an
 * embedded reader image followed by gblib.bin, then FixRom rewrites that file's size code, header
 * checksum and global checksum and pads it to a standard ROM size.
 */
using System;
using System.IO;
using System.Reflection;

namespace GBLibMaker
{
    class RomBuilder
    {
        public static void OutPutROM(string Font_Header)
        {
            // Without gblib.bin nothing is written.
            if (System.IO.File.Exists("gblib.bin") == false) return;

            Assembly asm = Assembly.GetExecutingAssembly();

            // The resource name is the product name, a dot, and the given file name.
            Stream resource_header = asm.GetManifestResourceStream(System.Windows.Forms.Application.ProductName + "." + Font_Header);

            FileStream File = new System.IO.FileStream("gblib.bin", System.IO.FileMode.Open, System.IO.FileAccess.Read);

            FileStream OutFile = new System.IO.FileStream("gblib.gbc", System.IO.FileMode.Create, System.IO.FileAccess.Write);

            int b;
            while ((b = resource_header.ReadByte()) != -1)
            {
                OutFile.WriteByte((byte)b);
            }
            while ((b = File.ReadByte()) != -1)
            {
                OutFile.WriteByte((byte)b);
            }

            OutFile.Close();
            File.Close();
            resource_header.Close();

        }

        public static void FixRom(string File_Name)
        {
            System.IO.FileInfo fi = new System.IO.FileInfo(File_Name);

            //サイズチェック

            if (fi.Length > (2 * 1024 * 1024)) return;

            //書き込みモジュールここから

            FileStream File = new System.IO.FileStream(File_Name, System.IO.FileMode.Open, System.IO.FileAccess.Read);

            BinaryReader r = new System.IO.BinaryReader(File);


            // The whole file is held in memory so header bytes can be patched before rewriting.
            byte[] code = new byte[fi.Length];

            for (long i = 0; i < fi.Length; i++)
            {
                code[i] = r.ReadByte();

            }
            r.Close();
            File.Close();

           

            // ROM size classes from 32 KB doubling up to 8 MB; the index is the header size code.
            long[] n = {0x08000 , 0x010000 , 0x020000 ,0x040000 ,0x080000 ,0x100000 , 0x200000 , 0x400000 , 0x800000 };//サイズ配列

            int m = 0;
            long sz = fi.Length;

            // Tests run from largest down, so the last match is the smallest class that holds the
            // file; 40 KB gives m = 1 (64 KB).
            if (sz <= 0x800000) m = 8;
            if (sz <= 0x400000) m = 7;
            if (sz <= 0x200000) m = 6;
            if (sz <= 0x100000) m = 5;
            if (sz <= 0x80000)  m = 4;
            if (sz <= 0x40000)  m = 3;
            if (sz <= 0x20000)  m = 2;
            if (sz <= 0x10000)  m = 1;
            if (sz <= 0x8000)   m = 0;

            //IC1サイズByte書込み

            code[0x148] = (byte)m;

            //IC1ヘッダー書込み

            int chk=0;

            // The header checksum covers 0x134 to 0x14C, 25 bytes, so adding 25 equals subtracting
            // each byte plus one.
            for (int i=0x134;i<=0x14c;i++) chk = chk + code[i];

            chk += 25;//加算

            chk = -chk % 256;//減算

            // If the sum plus 25 is 0x1234, chk is -0x34 and 256-52 stores 0xCC.
            code[0x14D] = (byte)(256 + chk);

            //IC1チェックサムワード書込み

            code[0x14e] = 0;
            // Zeroed first so the checksum bytes add nothing to their own sum.
            code[0x14f] = 0;

            UInt64 chk_w = 0;

            for (int i = 0; i < sz; i++)
            {
                chk_w = chk_w + code[i];
            }

            // Stored high byte first, keeping the low 16 bits; the zero padding written later does
            // not change the sum.
            code[0x14e] = (byte)(chk_w >> 8);
            code[0x14f] = (byte)(chk_w & 0xff);

            //ファイル書込みモジュールここから

            File = new System.IO.FileStream(File_Name, System.IO.FileMode.Create, System.IO.FileAccess.Write);

            BinaryWriter w = new System.IO.BinaryWriter(File);

            //ファイル書込み
            for (long i = 0; i < n[m]; i++)
            {
                if (i < sz)
                {
                    w.Write(code[i]);
                }
                else
                {
                    w.Write((byte)0);
                }
            }
            w.Close();
            File.Close();
        }
    }
}
