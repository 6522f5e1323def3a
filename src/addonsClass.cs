/*
 * Plugin entry point that reports a description, display name, permission level 2 and a logo
 * resource. main opens Form1 modally with the given data and disposes it after it closes.
 */
using System.Windows.Forms;
using System.Drawing;
using BoxAddons;

namespace BoxAddons
{
    public class addonsClass
    {
        public string info()
        {
            return "TiebaBox 本工具支持将 本地图片 转换成百度客户端发图代码";
        }
        public string name()
        {
            return "发图代码";
        }
        public int permissions()
        {
            return 2;
        }
        public Image logo()
        {
            return BoxAddons.Properties.Resources.usu;
        }
        public void main(string data)
        {
            Form1 FormForm1 = new Form1(data);
            FormForm1.ShowDialog();
            FormForm1.Dispose();
        }
    }
}
