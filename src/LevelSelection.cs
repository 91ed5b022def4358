/*
 * Shows a fixed, topmost, slightly transparent window that lists every .tile file under the Maps
 * folder. On load it also removes one entry from the window's system menu. Filling the list needs
 * the window handle, so it happens in the Load handler rather than in the constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;

namespace platformer01
{
    public class LevelSelection : System.Windows.Forms.Form
    {
        /// <summary>
        /// Public, so code outside the form can read its items and selection.
        /// </summary>
        public System.Windows.Forms.ListBox listBox1;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        [DllImport("User32", EntryPoint = "RemoveMenu")]
        private static extern int RemoveMenu(
        IntPtr hMenu,
        int nPosition,
        int wFlags);

        [DllImport("User32", EntryPoint = "GetSystemMenu")]
        private static extern IntPtr GetSystemMenu(
            IntPtr hWnd,
            bool bRevert);

        [DllImport("User32", EntryPoint = "GetMenuItemCount")]
        private static extern int GetMenuItemCount(
            IntPtr hWnd);
        /// <summary>
        /// Makes RemoveMenu treat nPosition as a zero-based index instead of a command id.
        /// </summary>
        private const int MF_BYPOSITION = 0x400; // Hex!

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.listBox1 = new System.Windows.Forms.ListBox();
            this.SuspendLayout();
            // 
            // listBox1
            // 
            this.listBox1.FormattingEnabled = true;
            this.listBox1.Location = new System.Drawing.Point(12, 12);
            this.listBox1.Name = "listBox1";
            this.listBox1.Size = new System.Drawing.Size(260, 225);
            this.listBox1.TabIndex = 0;
            this.listBox1.SelectedIndexChanged += new System.EventHandler(this.listBox1_SelectedIndexChanged);
            // 
            // LevelSelection
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(284, 258);
            this.Controls.Add(this.listBox1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LevelSelection";
            this.Opacity = 0.9;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Level Selector";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.LevelSelection_Load);
            this.ResumeLayout(false);

        }
        #endregion

        public LevelSelection()
        {
            InitializeComponent();
        }

        private void LevelSelection_Load(object sender, EventArgs e)
        {
            Application.EnableVisualStyles();

            // The handle exists by the time Load runs. Removing at GetMenuItemCount minus one
            // drops the system menu's last entry.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);
            int m = GetMenuItemCount(hMenu);
            RemoveMenu(hMenu, m - 1, MF_BYPOSITION);

            string dir = "Maps"; 
            // The path is relative to the working directory and the search goes into subfolders. A
            // missing Maps folder throws here, and no folder means no entries.
            string[] files = Directory.GetFiles(dir, "*.tile", SearchOption.AllDirectories);
            // Each item is a full relative path such as Maps\sub\a.tile, not just the file name.
            this.listBox1.Items.AddRange(files);
        }

        private void listBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }
}
