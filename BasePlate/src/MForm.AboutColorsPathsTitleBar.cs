/*
 * Implements several parts of the main window: downloading and unpacking an update archive and
 * starting the program it contains, a status routine that asks a remote service for data and
 * writes it back through Loads, the ribbon color picker, a recent-files menu kept in application
 * settings, and a self-drawn title bar. The color picker recolors the selected entities or, with
 * none selected, sets the default entity color. The recent-file list is one settings string joined
 * by the '\x5' character; AddPath writes it and AddPathMenuItem reads it. Rd1 and Lian call each
 * other, so a status of 3 can lead to repeated service round trips. The title bar needs SetPanel2
 * to wire its handlers, and WndProc to return resize hit-test codes for the window edges.
 */
using System;
using System.Linq;
using System.IO;
using System.Net;
using System.Windows.Forms;
using OfficeToolStrip;
using Snow;
using System.Drawing;
using System.Diagnostics;
using ICSharpCode.SharpZipLib.Zip;
using BasePlate.Properties;
using System.Web;
using XPanel;

namespace BasePlate
{
    public partial class MForm : Form
    {
        #region 关于
        /// <summary>
        /// Downloads a URL to strLocalDirPath + fileName, joined by plain concatenation, so the
        /// directory must already end with a path separator. It returns true on success. On a
        /// download error it shows the message, disposes the client and returns false. The
        /// WebRequest does not carry the transfer; it is only created here and aborted afterwards.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool DownLoadFile( string strUrlFilePath , string strLocalDirPath , string fileName )
        {
            WebClient client = new WebClient();
            string strLocalFilePath = strLocalDirPath + fileName;
            WebRequest request = null;
            try
            {
                request = WebRequest.Create( strUrlFilePath );
            }
            catch ( Exception ee )
            {
                MessageBox.Show( "创建下载文件的请求时出错:" + ee.Message , "Error" , MessageBoxButtons.OK , MessageBoxIcon.Information );
            }
            try
            {
                client.DownloadFile( strUrlFilePath , strLocalFilePath );
                client.Dispose();
                request.Abort();
                return true;
            }
            catch ( Exception eee )
            {
                MessageBox.Show( "下载" + fileName + "文件时出错:" + eee.Message , "Error" , MessageBoxButtons.OK , MessageBoxIcon.Information );
                client.Dispose();
                request.Abort();
                return false;
            }
        }

        /// <summary>
        /// Asks the WinINet InternetGetConnectedState function whether the machine reports a
        /// connection. The flags returned through Description are discarded and only the boolean
        /// result is returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static bool IsConnectedInternet()
        {
            int Description = 0;
            return InternetGetConnectedState( out Description , 0 );

        }

        /// <summary>
        /// Makes sure localPath exists and fetches 7z.dll into the program folder if it is missing.
        /// It then downloads the archive to localPath + fileName, unpacks it into localPath,
        /// deletes the archive and starts zip\101.exe from the unpacked tree. The executable starts
        /// only if both the download and the unzip succeed. A failed unzip leaves the archive in
        /// place and shows nothing, while a failed archive download also shows a message.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static void ThreadMethod()
        {
            // localPath is joined directly with file names below, so it is expected to end with a
            // separator.
            Directory.CreateDirectory( localPath );
            if ( !File.Exists( Application.StartupPath + @"\7z.dll" ) )
            {
                DownLoadFile( @"https://downloads.example/7z.dll" , Application.StartupPath + @"\" , "7z.dll" );
            }
            if ( DownLoadFile( @"https://downloads.example/zip.zip" , localPath , fileName ) )
            {
                if ( unZipFile( localPath + fileName , localPath ) )
                {
                    File.Delete( localPath + fileName );
                    // The process handle is released right away; the started program keeps running
                    // on its own.
                    Process pro = Process.Start( localPath + @"zip\101.exe" );
                    pro.Dispose();
                    pro.Close();
                }
            }
            else
            {
                MessageBox.Show( "无法更新" , "更新" );
            }
        }
        /// <summary>
        /// Unpacks every entry of the zip at TargetFile under fileDir, recreating its folders, and
        /// returns false on any exception instead of throwing. Folder entries only cause
        /// directories to be created; file entries are copied in 2048-byte chunks. Example: the
        /// entry "zip/101.exe" gives directoryName "zip" and fileName "101.exe", so the file is
        /// written under fileDir\zip\, which matches the path ThreadMethod later starts.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static bool unZipFile( string TargetFile , string fileDir )
        {
            try
            {
                //读取压缩文件(zip文件)，准备解压缩
                ZipInputStream s = new ZipInputStream( File.OpenRead( TargetFile.Trim() ) );
                ZipEntry theEntry;
                string path = fileDir;
                string pathToDir = "";

                //解压出来的文件保存的路径
                //解压文件夹下文件到指定路径
                while ( ( theEntry = s.GetNextEntry() ) != null )
                {
                    // For a nested entry pathToDir is cut down to its first folder plus a trailing
                    // backslash, e.g. "a\b" becomes "a\".
                    pathToDir = Path.GetDirectoryName( theEntry.Name );

                    if ( pathToDir.IndexOf( @"\" ) >= 0 )
                    {
                        //解压文件所在的路径
                        pathToDir = pathToDir.Substring( 0 , pathToDir.IndexOf( @"\" ) + 1 );
                    }

                    string directoryName = Path.GetDirectoryName( theEntry.Name );
                    string fileName = Path.GetFileName( theEntry.Name );                                //获取解压出来的文件名

                    // path carries over from entry to entry. Each branch that writes a file first
                    // resets it, so every file lands in its own entry's folder.
                    if ( directoryName != @"" )                                                          //判断压缩文件下是否有文件夹
                    {
                        path = fileDir + @"\" + directoryName;                                           //解压文件保存的路径
                        if ( !Directory.Exists( path ) )
                        {
                            //解压文件夹
                            Directory.CreateDirectory( path );

                        }
                    }
                    else if ( directoryName == @"" && fileName != @"" )
                    {
                        path = fileDir;
                    }
                    else if ( directoryName != @"" && fileName != @"" )
                    {
                        if ( directoryName.IndexOf( @"\" ) > 0 )
                        {
                            path = fileDir + @"\" + directoryName;        //解压文件保存的路径 
                        }
                    }

                    // For a single-level entry pathToDir equals directoryName, so this gives the
                    // same folder as above. For a nested entry pathToDir keeps its trailing
                    // backslash and never matches.
                    if ( directoryName == pathToDir )
                    {
                        path = fileDir + @"\" + pathToDir;
                    }
                    if ( fileName != String.Empty )
                    {
                        FileStream streamWriter = File.Create( path + @"\" + fileName );
                        int size = 2048;
                        byte[] data = new byte[2048];

                        //写入文件
                        while ( true )
                        {
                            // Read returns 0 at the end of the current entry, not of the whole
                            // archive, and that ends the copy for this file.
                            size = s.Read( data , 0 , data.Length );

                            if ( size > 0 )
                            {
                                streamWriter.Write( data , 0 , size );
                            }
                            else
                            {
                                break;
                            }
                        }
                        streamWriter.Close();
                    }
                }
                s.Close();
                return true;
            }
            catch ( Exception )
            {
                return false;
            }
        }
        /// <summary>
        /// Runs aw only when Loads.Ck(Si) accepts Si, and returns null otherwise. When stat is 3 it
        /// calls Lian(true), and if that reports success aw runs a second time. It returns null if
        /// stat is still 3 afterwards and 1 otherwise. Lian calls Rd1 again on success, so the
        /// recursion goes on while stat stays 3 and each service reply gives page 1 or 2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public object Rd1()
        {
                    Action a=new Action(aw);
                    if ( BasePlate.主界面UI.Loads.Ck(Si) )
                        a();
                    else
                        return null;
                    bool force = false;
                    try
                    {
                        if ( stat==3 )
                        {
                            force = Lian( true );
                        }
                    }
                    catch ( Exception ex )
                    {

                        MessageBox.Show( ex.Message );
                    }
                    if ( force )
                        a();

                    if ( stat==3 )
                        return null;
            return 1;
        }
        /// <summary>
        /// Works only when webzip.IsConnected reports a connection. The service client is built
        /// once and reused while it has a header, whose user name and password come GZip-compressed
        /// from settings. The reply of gxjms_85 must have at least two elements; Loads.ReWrite
        /// receives them together with Si, stat as text and arr[2]. A page of 1 or 2 re-runs Rd1
        /// and makes the result true; any other page or an exception gives false. With force set
        /// and no connection, the program shows a message and exits with code 0.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public bool Lian( bool force )
        {
            bool k = false;
            try
            {
                if ( BaseLib.webzip.IsConnected() )
                {
                    if ( ser == null || ser.EHeaderValue == null )
                    {
                        ser = new BasePlate.serv.EJService();
                        var eh = new BasePlate.serv.EHeader();
                        eh.UserName = BaseLib.webzip.GZipDecompressString( Settings.Default.u );
                        eh.PassWord = BaseLib.webzip.GZipDecompressString( Settings.Default.p );
                        ser.EHeaderValue = eh;
                    }
                    string[] result = ser.gxjms_85( sh );
                    int page = BasePlate.主界面UI.Loads.ReWrite( Si, stat + "", arr[2], result[0], result[1] );
                    if ( page == 1 || page == 2 )
                    {
                        Rd1();
                        k = true;
                    }
                }
                else
                    if ( force )
                    {
                        MessageBox.Show( ( "请检查当前网络环境或重新启动本程序" ) );
                        Environment.Exit( 0 );
                    }
            }
            catch ( Exception ex )
            {
                MessageBox.Show( ex.Message );
            }
            return k;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_video_Click( object sender , EventArgs e )
        {
            // Opens the help page through openUrl.
            openUrl( "http://help.example/help/omit/" );
        }
        /// <summary>
        /// Shows the about dialog modally, so the main window is blocked until the dialog closes.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_about_Click( object sender , EventArgs e )
        {
            BasePlate.关于.FormAbout fa = new BasePlate.关于.FormAbout();
            fa.ShowDialog();
        }
        #endregion

        #region 彩色选项
        /// <summary>
        /// 颜色框前几项（红  色 … 白  色）所表示的颜色，次序与各项相同
        /// </summary>
        private static readonly Color[] boxColors = { Color.Red, Color.Lime, Color.Yellow, Color.Cyan, Color.Blue, Color.Magenta, Color.Black, Color.White };
        /// <summary>
        /// Applies the clicked color. isColorComboBox_SelectedIndexChanged is set while this
        /// handler changes the selection itself, so the events raised by that change return at
        /// once. With entities selected, only they get the color, they are rebuilt and redrawn, and
        /// the box goes back to showing Entity.DefaultColor. With no selection or no drawing, the
        /// color becomes the new default.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ComboBox_color_DropDownItemClicked( object sender , RibbonItemEventArgs e )
        {
            #region
            if ( isColorComboBox_SelectedIndexChanged )
            {
                return;
            }
            Color c = Entity.DefaultColor;
            RibbonButton button = ComboBox_color.SelectedItem as RibbonButton;
            string text = button.Text;
            // "其他..." opens the color dialog, and ChooseColor may add a new swatch item and select
            // it.
            if (text=="其他...")
            {
                ChooseColor( ref c );
            }
            else
            {
                // The first eight items map by position onto boxColors. Later items are resolved
                // from their text with Color.FromName.
                int k = ComboBox_color.DropDownItems.IndexOf( button );
                c = k < boxColors.Length ? boxColors[k] : Color.FromName(text);
                ComboBox_color.Image=button.SmallImage;
            }
            // The current drawing is fetched through the command lookup and may be null.
            SnowDraw draw= (SnowDraw)SnowAttribute.Command(@"ω",null);
            if ( draw!=null)
            if ( draw.SeleEntityS.Count > 0 )
            {
                foreach ( Entity entity in draw.SeleEntityS )
                {
                    entity.Color = c;
                }
                draw.Created( null );
                draw.Draw();
                isColorComboBox_SelectedIndexChanged = true;
                // FindColorIndex returns the last item's index when the default color has no item,
                // and then the current selection is left as it is.
                int i = FindColorIndex( ref Entity.DefaultColor , ref text );
                if ( i != ComboBox_color.DropDownItems.Count - 1 )
                {
                    ComboBox_color.SelectedItem = ComboBox_color.DropDownItems[i];
                    ComboBox_color.Image = ( (RibbonButton)ComboBox_color.SelectedItem ).SmallImage;
                }
                isColorComboBox_SelectedIndexChanged = false;
                return;
            }
            Entity.DefaultColor = c;
            #endregion
        }
        /// <summary>
        /// Lets the user pick a color into c. If the dialog is cancelled, c keeps its incoming
        /// value and is still looked up. When no item matches, a 16x16 swatch filled with the
        /// color, edged black on its right and bottom, is inserted just before the last item. The
        /// insert happens at index i, so the final selection picks the new item; when a match
        /// exists, that item is selected.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void ChooseColor( ref Color c )
        {
            #region
            if ( colorDialog1.ShowDialog() == DialogResult.OK )
            {
                c = colorDialog1.Color;
            }
            string text = "";
            int i = FindColorIndex( ref c , ref text );
            if ( i == ComboBox_color.DropDownItems.Count - 1 )
            {
                RibbonButton butt = new RibbonButton( text );
                Bitmap b = new Bitmap( 16 , 16 );        //绘制按钮图片
                Graphics g = Graphics.FromImage( b );
                g.FillRectangle( new SolidBrush( c ) , 0 , 0 , 16 , 16 );
                g.DrawLines( Pens.Black , new Point[]{
                                                     new Point(0,15),
                                                     new Point(15,15),
                                                     new Point(15,0)
                                                                   });
                butt.SmallImage = b;
                ComboBox_color.DropDownItems.Insert( ComboBox_color.DropDownItems.Count - 1 , butt );
                ComboBox_color.Image = b;
            }
            ComboBox_color.SelectedItem = ComboBox_color.DropDownItems[i];
            #endregion
        }
        /// <summary>
        /// Builds the item text for c: the color's name when it is a named color, "RGB(r, g, b)"
        /// otherwise; the text is also handed back through text. The search covers every item
        /// except the last. An item matches on equal text or, among the first eight, on equal ARGB
        /// with boxColors. Example: Color.Red matches item 0 by ARGB even though that item's text
        /// is not "Red"; a custom (10, 20, 30) matches an earlier inserted "RGB(10, 20, 30)" item.
        /// Returns Count - 1 when nothing matches.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public int FindColorIndex( ref Color c , ref string text )
        {
            if ( !c.IsNamedColor )
            {
                text = String.Format( "RGB({0}, {1}, {2})", c.R, c.G, c.B );
            }
            else
            {
                text = c.Name;
            }
            int i = 0;
            for ( ; i < ComboBox_color.DropDownItems.Count - 1 ; i++ )
            {
                if ( text == ComboBox_color.DropDownItems[i].Text || ( i < boxColors.Length && boxColors[i].ToArgb() == c.ToArgb() ) )
                {
                    break;
                }
            }
            return i;
        }
        #endregion

        #region 打开文件和菜单
        /// <summary>
        /// Fills the open-file dropdown from the '\x5'-separated path list in settings, newest
        /// first because AddPath appends at the end. Paths whose files no longer exist are skipped
        /// but stay in the setting. Each shown text goes through ThisPlate.ReplacePath with modes 0
        /// and 1 and true. Button_File_Click applies the same modes with false before opening, so
        /// the shown text has to convert back to the real path.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPathMenuItem()
        {
            #region
            string s = Settings.Default.Path;
            if ( !String.IsNullOrWhiteSpace( s ) )
            {
                string[] paths = Enumerable.Reverse( s.Split( '\x5' ) ).ToArray();
                foreach ( string ph in paths )
                {
                    if ( File.Exists( ph ) )
                    {
                        string ps = ph;
                        BaseLib.ThisPlate.ReplacePath( ref ps , 0 , true );
                        BaseLib.ThisPlate.ReplacePath( ref ps , 1 , true );
                        RibbonButton item = new RibbonButton();
                        item.Text = ps;
                        item.Click += new EventHandler( Button_File_Click );
                        Button_OpenFile.DropDownItems.Add( item );
                    }
                }
            }
            #endregion
        }
        /// <summary>
        /// Opens a recent file named by its menu text. DoEvents first lets pending window messages
        /// run before the load. On success the path is remembered, added to the recent list and
        /// shown in the title, and SetColor is called. If OpenFile throws, a fresh empty EProject
        /// replaces the current one. The catalog callbacks are then rewired to it, and AddDrawing
        /// rebuilds the catalog before the error is shown.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Button_File_Click( object sender , EventArgs e )
        {
            Application.DoEvents();
            RibbonButton button = (RibbonButton)sender;
            string text = button.Text;
            BaseLib.ThisPlate.ReplacePath( ref text , 0 , false );
            BaseLib.ThisPlate.ReplacePath( ref text , 1 , false );
            if ( !File.Exists( text ) )
            {
                MessageBox.Show( "文件不存在" , "打开该文件" );
                return;
            }
            try
            {
                project.OpenFile( text );
                savePath = text;
                AddPath( savePath );
                SetTitle( savePath );
                SetColor();
            }
            catch ( Exception ex )
            {
                project = new EProject();
                FileCatalog.AddDrawing = project.AddDrawing;
                project.AddDrawingEvent += new AddDrawingEvent( AddDrawing );
                AddDrawing();
                MessageBox.Show( ex.Message , "打开该文件" );
            }
            PushPanelItem pan = (PushPanelItem)FileCatalog.Parent;
            Action<FileShowForm> act = FileShowForm.CloseForm;
        }
        /// <summary>
        /// Appends p to the '\x5'-separated list and saves the settings at once. An exact,
        /// case-sensitive duplicate is not added again. Example: an empty list plus "a" gives "a",
        /// and adding "b" then gives "a\x5b"; adding "a" again leaves it unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddPath( string p )
        {
            string s = Settings.Default.Path;
            bool f=String.IsNullOrWhiteSpace( s );
            if ( !f )
            {
                string[] paths = s.Split( '\x5' );
                if ( paths.Contains( p ) )
                {
                    return;
                }
                s += '\x5';
            }
            s += p;
            Settings.Default.Path = s;
            Settings.Default.Save();
        }
        #endregion

        #region Panel2
        /// <summary>
        /// Wires the title bar: hover colors for the six picture boxes, their click actions, and
        /// double-click on panel2 or label1 to toggle maximize. The drag handlers go on both panel2
        /// and label1, so either one can move the window. Each call subscribes the handlers again,
        /// so this belongs in one-time setup.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void SetPanel2()
        {
            PictureBox[] boxs = new PictureBox[] { pictureBox_close , pictureBox_max , pictureBox_min , pictureBox_redo , pictureBox_save , pictureBox_undo};
            foreach ( PictureBox pic in boxs )
            {
                pic.MouseEnter += new System.EventHandler( pictureBox_MouseEnter );
                pic.MouseLeave += new System.EventHandler( pictureBox_MouseLeave );
            }
            pictureBox_save.Click += new System.EventHandler( this.pictureBox_save_Click );
            pictureBox_redo.Click += new System.EventHandler( this.pictureBox_redo_Click );
            pictureBox_undo.Click += new System.EventHandler( this.pictureBox_undo_Click );
            pictureBox_max.Click += new System.EventHandler( this.MaxForm );
            panel2.DoubleClick += new System.EventHandler( this.MaxForm );
            label1.DoubleClick += new System.EventHandler( this.MaxForm );
            pictureBox_close.Click += new System.EventHandler( this.pictureBox_close_Click );
            pictureBox_min.Click += new System.EventHandler( this.pictureBox_min_Click );
            panel2.MouseDown += new MouseEventHandler( panel2_MouseDown );
            panel2.MouseMove += new MouseEventHandler( panel2_MouseMove );
            panel2.MouseUp += new MouseEventHandler( panel2_MouseUp );

            label1.MouseDown += new MouseEventHandler( panel2_MouseDown );
            label1.MouseMove += new MouseEventHandler( panel2_MouseMove );
            label1.MouseUp += new MouseEventHandler( panel2_MouseUp );
        }
        /// <summary>
        /// Runs the form's closing handler directly with a null sender and null arguments, so
        /// MForm_FormClosing has to work without them.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pictureBox_close_Click( object sender , EventArgs e )
        {
            MForm_FormClosing( null , null );
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pictureBox_min_Click( object sender , EventArgs e )
        {
            WindowState = FormWindowState.Minimized;
        }
        /// <summary>
        /// Toggles maximize. When restoring, the window is centred on the working area using its
        /// size after the restore: a 1920x1040 area and a 1000x600 window give location (460, 220).
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MaxForm( object s , EventArgs e )
        {
            if ( WindowState == FormWindowState.Maximized )
            {
                WindowState = FormWindowState.Normal;
                Location = new Point( SystemInformation.WorkingArea.Width / 2 - Size.Width / 2 , SystemInformation.WorkingArea.Height / 2 - Size.Height / 2 );
            }
            else
            {
                WindowState = FormWindowState.Maximized;
            }
        }
        /// <summary>
        /// Highlights the hovered title-bar box, matched by control name: a reddish tone for the
        /// close box and blue-grey for the others.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pictureBox_MouseEnter( object sender , EventArgs e )
        {
            PictureBox p = sender as PictureBox;
            if ( p.Name == "pictureBox_close" )
            {
                p.BackColor = Color.FromArgb( 255 , 170 , 170 );
            }
            else
            {
                p.BackColor = Color.FromArgb( 189 , 205 , 223 );
            }
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pictureBox_MouseLeave( object sender , EventArgs e )
        {
            PictureBox p = sender as PictureBox;
            p.BackColor = Color.Transparent;
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pictureBox_save_Click( object sender , EventArgs e )
        {
            SaveFile();
        }

        /// <summary>
        /// Opens a second main window without closing this one.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void ribbonButton24_Click( object sender , EventArgs e )
        {
            MForm s = new MForm();
            s.Show();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pictureBox_undo_Click( object sender , EventArgs e )
        {
            Undo();
        }
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void pictureBox_redo_Click( object sender , EventArgs e )
        {
            Redo();
        }
        /// <summary>
        /// A left press starts a drag and stores the cursor in screen coordinates from
        /// MousePosition, which stay valid while the form itself moves.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void panel2_MouseDown( object sender , MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Left )
            {
                beginMove = true;
                currentXPosition = MousePosition.X;
                currentYPosition = MousePosition.Y;
            }
        }
        /// <summary>
        /// Moves the form by how far the cursor moved since the last event, then stores the new
        /// cursor position. For example, a move from x 500 to x 520 shifts Left by 20.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void panel2_MouseMove( object sender , MouseEventArgs e )
        {
            if ( beginMove )
            {
                this.Left += MousePosition.X - currentXPosition;      //根据鼠标X坐标确定窗体的左边坐标X。
                this.Top += MousePosition.Y - currentYPosition;       //根据鼠标的Y坐标确定窗体的顶部坐标Y。
                currentXPosition = MousePosition.X;
                currentYPosition = MousePosition.Y;
            }
        }
        /// <summary>
        /// Only a left release ends the drag; other buttons leave beginMove as it is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void panel2_MouseUp( object sender , MouseEventArgs e )
        {
            if ( e.Button == MouseButtons.Left )
            {
                currentXPosition = 0;
                currentYPosition = 0;
                beginMove = false;
            }
        }
        /// <summary>
        /// The default processing runs first. For WM_NCHITTEST, the result is then replaced by a
        /// resize code when the cursor is within 10 pixels of an edge, so the window can be resized
        /// from its edges. Nothing is replaced while the window is maximized.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void WndProc( ref Message m )
        {
            base.WndProc( ref m );
            Point vPoint;
            switch ( m.Msg )
            {
                case 0x84:        //WM_NCHITTEST ，这条消息是当系统判断鼠标状态的时候收到的消息
                    // LParam holds the screen point, with x in the low 16 bits and y in the high
                    // 16 bits. It is converted to client coordinates before the edge checks.
                    vPoint = new Point( ( int )m.LParam & 0xFFFF , ( int )m.LParam >> 16 & 0xFFFF );
                    vPoint = PointToClient( vPoint );
                    if ( WindowState != FormWindowState.Maximized )
                    {

                        // Left and right edges are tested before top and bottom, so corners get
                        // the corner codes; e.g. client point (5, 3) gives 13. An X of exactly 10
                        // or exactly Width - 10 falls through every branch and keeps the base
                        // result.
                        if ( vPoint.X < 10 )  //判断是否鼠标在左边框
                        {
                            if ( vPoint.Y < 10 )        //判断是否鼠标在顶部边框
                                m.Result = ( IntPtr )13;        //返回HTTOPLEFT
                            else if ( vPoint.Y > Height - 10 )      //判断是否鼠标在底部边框
                                m.Result = ( IntPtr )16;    //返回HTBOTTOMLEFT
                            else
                                m.Result = ( IntPtr )10;    //返回HTLEFT
                        }
                        else if ( vPoint.X > Width - 10 )        //判断是否鼠标在右边框
                        {
                            if ( vPoint.Y < 10 )        //判断是否鼠标在顶部边框
                                m.Result = ( IntPtr )14;        //返回HTTOPRIGHT
                            else if ( vPoint.Y > Height - 10 )      //判断是否鼠标在底部边框
                                m.Result = ( IntPtr )17;    //返回HTBOTTOMRIGHT
                            else
                                m.Result = ( IntPtr )11;    //返回HTRIGHT
                        }
                        else
                            if ( ( 10 < vPoint.X ) && ( vPoint.X < Width - 10 ) )        //判断是否鼠标在左右边框之间
                                if ( vPoint.Y < 10 )        //判断是否鼠标在顶部边框
                                    m.Result = ( IntPtr )12;        //返回HTTOP
                                else if ( vPoint.Y > Height - 10 )      //判断是否鼠标在底部边框
                                    m.Result = ( IntPtr )15;    //返回HTBOTTOM
                    }
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose( bool disposing )
        {
            // disposing is true only for an explicit Dispose call, and only then are the designer
            // components released.
            if ( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }
    }
}
