/*
 * Window that lets the user pick several pictures and uploads each through Tieba.upload_pic with
 * the cookie string given to the constructor, appending each returned code to the text box on its
 * own line.
 */
using System;
using System.Windows.Forms;

namespace BoxAddons
{
    public partial class Form1 : Form
    {
        private string data;//账号Cookie,含BDUSS

        public Form1(string data)
        {
            InitializeComponent();
            this.data = data;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // A cancelled dialog uploads nothing.
            if (openFileDialog1.ShowDialog() == DialogResult.OK) UploadPictures(openFileDialog1.FileNames);
        }

        public void UploadPictures(string[] fileNames)
        {
            foreach (string fileName in fileNames)
            {
                textBox1.AppendText(Tieba.upload_pic(fileName, data) + Environment.NewLine);
            }
        }
    }
}
