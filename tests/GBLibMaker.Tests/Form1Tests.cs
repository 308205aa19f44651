/*
 * These xUnit tests run Form1 as the application would, each in its own fresh temporary working
 * folder, and reach its private controls and event handlers through reflection. Drag-and-drop is
 * simulated with a built DragEventArgs, and key presses with a WM_KEYDOWN message run through the
 * list's preprocessing. Output is pressed while a timer closes any dialog it opens. The tests
 * check the list rows, the count and size labels, and the byte layout of gblib.bin and gblib.gbc.
 * The static counters on Form1 are zeroed before every new form so that totals from one test never
 * leak into another.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

// Mono's Windows Forms crashes with several UI threads.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GBLibMaker.Tests
{
    /// <summary>
    /// Drives Form1 as Program.Main starts it, through its own private handlers, in a temporary
    /// working folder where Output writes gblib.bin and gblib.gbc.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Expected bytes for Japanese titles and texts are built with this encoding, so those
        /// assertions hold only if the form writes the same encoding.
        /// </summary>
        static readonly Encoding ShiftJis = Encoding.GetEncoding("Shift_JIS");
        /// <summary>
        /// This is captured before the constructor switches folders, so Dispose can put the process
        /// back where it was.
        /// </summary>
        readonly string oldDirectory = Environment.CurrentDirectory;
        /// <summary>
        /// xUnit builds a new instance per test, so every test gets its own randomly named folder.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Form1 form;

        public Form1Tests()
        {
            Directory.CreateDirectory(folder);
            // Output writes gblib.bin and gblib.gbc relative to the current directory, so the
            // tests read them back by bare name.
            Environment.CurrentDirectory = folder;
            Start();
        }

        public void Dispose()
        {
            // The form is released before the folder is removed, and the recursive delete also
            // takes the written outputs.
            form.Dispose();
            Environment.CurrentDirectory = oldDirectory;
            Directory.Delete(folder, true);
        }

        void Start()
        {
            form?.Dispose();
            // These counters are static and outlive a disposed form, so without the reset the
            // "texts" and "bytes" labels would carry over earlier totals.
            Form1.NumOfText = 0;
            Form1.SizeOfText = 0;
            form = new Form1();
            // Showing the form creates the list's handle that Key needs, and ExitClosesTheWindow
            // relies on it being visible first.
            form.Show();
        }

        /// <summary>
        /// GetField returns null for a wrong name, which would surface here as a
        /// NullReferenceException.
        /// </summary>
        T Control<T>(string name) =>
            (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        ListView List => Control<ListView>("listView1");

        string[] Names() => List.Items.Cast<ListViewItem>().Select(item => item.Text).ToArray();

        /// <summary>
        /// Handlers are called directly with a null sender, and any exception they throw arrives
        /// wrapped in TargetInvocationException.
        /// </summary>
        void Call(string handler, EventArgs e) =>
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { null, e });

        string Write(string name, byte[] bytes)
        {
            // The file is written into the working folder, but the full path is returned because a
            // real drop delivers absolute paths.
            File.WriteAllBytes(name, bytes);
            return Path.Combine(folder, name);
        }

        void Drop(params string[] paths) =>
            Call("listView1_DragDrop", new DragEventArgs(new DataObject(DataFormats.FileDrop, paths), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));

        /// <summary>Selects a row as a click does, which also gives it the focus.</summary>
        void Click(int row)
        {
            List.Items[row].Focused = true;
            List.Items[row].Selected = true;
        }

        void Key(Keys key)
        {
            // 0x100 is WM_KEYDOWN; preprocessing raises PreviewKeyDown, so the form's key handling
            // runs without a message loop.
            Message down = Message.Create(List.Handle, 0x100, (IntPtr)key, IntPtr.Zero);
            List.PreProcessControlMessage(ref down);
        }

        /// <summary>Presses Output and closes the MessageBox it may end in.</summary>
        void Output()
        {
            // A Windows Forms timer ticks on the UI thread, which a modal box's own loop keeps
            // pumping every 100 ms.
            using (Timer closer = new Timer { Interval = 100 })
            {
                closer.Tick += (sender, e) =>
                {
                    // The snapshot is taken because closing a form changes OpenForms while it is
                    // being walked.
                    foreach (Form open in Application.OpenForms.Cast<Form>().Where(open => open != form).ToArray()) open.Close();
                };
                closer.Start();
                // If no box appears, the handler returns before the first tick and the timer is
                // disposed unused.
                Call("button2_Click", EventArgs.Empty);
            }
        }

        /// <summary>
        /// Each value becomes two little-endian bytes: 0x4092 gives 92 40, and -1 gives FF FF.
        /// </summary>
        static byte[] Le(params int[] values) =>
            values.SelectMany(value => new[] { (byte)value, (byte)(value >> 8) }).ToArray();

        /// <summary>
        /// The text is zero-padded or cut to exactly 32 bytes: "Ascii" gives 5 bytes followed by 27
        /// zeros.
        /// </summary>
        static byte[] Padded(string text) => ShiftJis.GetBytes(text).Concat(new byte[32]).Take(32).ToArray();

        /// <summary>Page-table entry for a gblib.bin offset: bank, then the 0x4000-0x7FFF address.</summary>
        static byte[] Entry(int offset) => new[] { (byte)(offset / 0x4000) }.Concat(Le(Address(offset))).ToArray();

        /// <summary>
        /// Offset 5 maps to 0x4005 in bank 0, and offset 0x4005 maps to 0x4005 in bank 1.
        /// </summary>
        static int Address(int offset) => 0x4000 + offset % 0x4000;

        /// <summary>The first 0x100 bytes of an embedded reader image, ahead of the ROM header.</summary>
        static byte[] ReaderStart(string name) =>
            new BinaryReader(typeof(Form1).Assembly.GetManifestResourceStream("GBLibMaker." + name)).ReadBytes(0x100);

        [Fact]
        public void StartMakesTheColumnsAndPicksNaga10()
        {
            Assert.Equal(new[] { "File Name", "Title (Max 30 bytes)", "Comment (Max 30 bytes)", "Size", "Full Path" },
                List.Columns.Cast<ColumnHeader>().Select(column => column.Text));
            Assert.True(Control<RadioButton>("radioButton1").Checked);
        }

        [Fact]
        public void DropAddsTheTextsAndSkipsOtherFiles()
        {
            // The size column lists 3, 5 and 11 bytes, which sum to the 19 checked below; c.bin is
            // dropped as a non-.txt file, while the upper-case .TXT extension is still accepted.
            string a = Write("a.txt", new byte[3]), b = Write("b.TXT", new byte[5]);
            Drop(a, b, Write("c.bin", new byte[7]), Write("d.txt", new byte[11]));

            Assert.Equal(new[] { "a.txt", "", "", "3", a }, List.Items[0].SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text));
            Assert.Equal(new[] { "a.txt", "b.TXT", "d.txt" }, Names());
            Assert.Equal("3texts", Control<Label>("label1").Text);
            Assert.Equal("19 bytes", Control<Label>("label2").Text);
        }

        [Fact]
        public void TitleAndCommentLandInTheSelectedRow()
        {
            Drop(Write("a.txt", new byte[1]), Write("b.txt", new byte[1]));
            List.Items[1].Selected = true;

            Control<TextBox>("textBox1").Text = "Title";
            Control<TextBox>("textBox2").Text = "コメント";
            // Sixteen 'あ' take 32 Shift_JIS bytes, over the 30-byte limit, so the title stays
            // "Title" instead of being cut.
            Control<TextBox>("textBox1").Text = new string('あ', 16);

            Assert.Equal(new[] { "Title", "コメント" }, new[] { List.Items[1].SubItems[1].Text, List.Items[1].SubItems[2].Text });
            Assert.Equal("", List.Items[0].SubItems[1].Text);
        }

        [Fact]
        public void UpAndDownMoveTheSelectedRow()
        {
            Drop(Write("a.txt", new byte[1]), Write("b.txt", new byte[2]), Write("c.txt", new byte[3]));
            Click(2);

            // Up swaps the row with the one above it and the selection follows, which is why the
            // size column must read "3" as well.
            Key(Keys.Up);
            Assert.Equal(new[] { "a.txt", "c.txt", "b.txt" }, Names());
            Assert.Equal(new[] { "c.txt", "3" }, new[] { List.SelectedItems[0].Text, List.SelectedItems[0].SubItems[3].Text });

            Key(Keys.Down);
            Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, Names());
            Assert.Equal("c.txt", List.SelectedItems[0].Text);

            Click(0);
            // Up on the top row leaves the order unchanged.
            Key(Keys.Up);
            Assert.Equal(new[] { "a.txt", "b.txt", "c.txt" }, Names());
            Assert.Equal("a.txt", List.SelectedItems[0].Text);
        }

        [Fact]
        public void DeleteRemovesTheSelectedRow()
        {
            Drop(Write("a.txt", new byte[3]), Write("b.txt", new byte[5]));
            List.Items[0].Selected = true;

            Call("listView1_PreviewKeyDown", new PreviewKeyDownEventArgs(Keys.Delete));

            Assert.Equal(new[] { "b.txt" }, Names());
            // After the delete, the totals are recomputed from the remaining 5-byte text.
            Assert.Equal("1texts", Control<Label>("label1").Text);
            Assert.Equal("5 bytes", Control<Label>("label2").Text);
        }

        [Fact]
        public void ExitClosesTheWindow()
        {
            Call("button1_Click", EventArgs.Empty);

            Assert.False(form.Visible);
        }

        [Fact]
        public void OutputWritesTheLibraryAndTheRom()
        {
            byte[] ascii = Encoding.ASCII.GetBytes("ABC\r\nDE"), japanese = ShiftJis.GetBytes("日本語");
            Drop(Write("a.txt", ascii), Write("j.txt", japanese));
            List.Items[0].Selected = true;
            Control<TextBox>("textBox1").Text = "Ascii";
            Control<TextBox>("textBox2").Text = "First";
            List.Items[1].Selected = true;
            Control<TextBox>("textBox1").Text = "日本";
            Control<TextBox>("textBox2").Text = "二番";

            Output();

            // A 2-byte count is followed by one 72-byte record per text: four words plus two
            // 32-byte fields. The texts come next and the page tables last. Addresses start at
            // 0x4000 because the library is placed in bank 1 of the ROM.
            int textA = 0x4000 + 2 + 72 * 2, textJ = textA + ascii.Length, tables = textJ + japanese.Length;
            byte[] library = new[] {
                Le(2),
                Le(0, tables, textJ, 0), Padded("Ascii"), Padded("First"),
                Le(0, tables + 3, tables, 0), Padded("日本"), Padded("二番"),
                ascii, japanese, Entry(textA - 0x4000), Entry(textJ - 0x4000) }.SelectMany(part => part).ToArray();
            Assert.Equal(library, File.ReadAllBytes("gblib.bin"));

            byte[] rom = File.ReadAllBytes("gblib.gbc");
            // 32768 bytes is two 16 KB banks, and header byte 0x148 is the matching size code 0.
            Assert.Equal(32768, rom.Length);
            Assert.Equal(ReaderStart("gblib_naga10.gb"), rom.Take(0x100));
            Assert.Equal(library, rom.Skip(0x4000).Take(library.Length));
            Assert.Equal(0, rom[0x148]);
            int header = 0;
            // This is the Game Boy header checksum over 0x134–0x14C; the global checksum below is
            // the big-endian sum of every byte except its own two.
            for (int i = 0x134; i <= 0x14C; i++) header = header - rom[i] - 1;
            Assert.Equal((byte)header, rom[0x14D]);
            int sum = rom.Select((value, i) => i == 0x14E || i == 0x14F ? 0 : value).Sum();
            Assert.Equal(sum & 0xFFFF, rom[0x14E] << 8 | rom[0x14F]);
        }

        [Fact]
        public void OutputPutsTheMplusReaderInFront()
        {
            Drop(Write("a.txt", new byte[] { 0x41 }));
            Control<RadioButton>("radioButton2").Checked = true;

            Output();

            Assert.Equal(ReaderStart("gblib_mplus.gb"), File.ReadAllBytes("gblib.gbc").Take(0x100));
        }

        [Fact]
        public void OutputBreaksPagesAndBanks()
        {
            byte[] lines = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Range(0, 13).Select(line => line.ToString("D3") + "\r\n")));
            byte[] wide = Encoding.ASCII.GetBytes(string.Concat(Enumerable.Repeat("\r\n", 11)) + new string('x', 29)).Concat(ShiftJis.GetBytes("あ")).ToArray();
            byte[] large = Enumerable.Repeat((byte)'a', 0x4000).ToArray();
            Drop(Write("lines.txt", lines), Write("wide.txt", wide), Write("large.txt", large));

            Output();

            // Offsets in gblib.bin; a page holds 12 lines of 30 columns, 360 bytes of plain 'a'.
            int textL = 2 + 72 * 3, textW = textL + lines.Length, textA = textW + wide.Length, tables = textA + large.Length;
            // The 16384 'a' bytes make pages 0 through 45, since 16383/360 is 45.
            int lastPage = (large.Length - 1) / 360;
            byte[] bin = File.ReadAllBytes("gblib.bin");
            // The tables lie past offset 0x4000 in this case, so the page-table bank word is 1,
            // and the ROM below grows to 64 KB with size code 1.
            Assert.Equal(Le(1, Address(tables), Address(textW), 1), bin.Skip(2).Take(8));
            Assert.Equal(Le(1, Address(tables + 12), Address(tables), lastPage), bin.Skip(2 + 72 * 2).Take(8));
            byte[] pages = new[] { Entry(textL), Entry(textL + 12 * 5 - 1), Entry(textW), Entry(textW + 11 * 2 + 29) }
                .Concat(Enumerable.Range(0, lastPage + 1).Select(page => Entry(textA + page * 360))).SelectMany(entry => entry).ToArray();
            Assert.Equal(pages, bin.Skip(tables));

            byte[] rom = File.ReadAllBytes("gblib.gbc");
            Assert.Equal(65536, rom.Length);
            Assert.Equal(1, rom[0x148]);
        }

        [Fact]
        public void OutputTakesAnEmptyLastText()
        {
            Drop(Write("a.txt", new byte[] { 0x41 }), Write("empty.txt", new byte[0]));

            Output();

            // The empty text keeps -1 as its last page index and gets no page-table entries.
            int text = 2 + 72 * 2, tables = text + 1;
            byte[] bin = File.ReadAllBytes("gblib.bin");
            // The third word equals Address(tables) because the empty text ends exactly where the
            // page tables begin.
            Assert.Equal(Le(0, Address(tables + 3), Address(tables), -1), bin.Skip(2 + 72).Take(8));
            Assert.Equal(Entry(text), bin.Skip(tables));
        }

        [Fact]
        public void OutputWritesNoLibraryOnError()
        {
            Output();
            Assert.False(File.Exists("gblib.bin"), "empty list");

            string gone = Write("gone.txt", new byte[] { 0x41 });
            Drop(gone);
            // The file is removed after it is listed, so Output has to fail while reading it.
            File.Delete(gone);
            Output();
            Assert.False(File.Exists("gblib.bin"), "deleted file");

            // A fresh form also empties the list and zeroes the static counters.
            Start();
            Drop(Enumerable.Repeat(Write("a.txt", new byte[] { 0x41 }), 128).ToArray());
            Output();
            Assert.False(File.Exists("gblib.bin"), "128 texts");

            Start();
            // Two banks past MaxBank is sure to exceed the allowed size.
            Drop(Write("huge.txt", Enumerable.Repeat((byte)'a', (Form1.MaxBank + 2) * 0x4000).ToArray()));
            Output();
            Assert.False(File.Exists("gblib.bin"), "past MaxBank");
        }
    }
}
