/*
 * Shows a calibration screen where a crosshair target on a canvas is moved between four corners.
 * The corners sit at 10% and 90% of the main window's stored width and height, optionally shifted
 * by offsets from a PartCaliGrid. Building the window sets
 * UsbCommunication.Current.CalibrationShow to true and passes the window to CalibrationCommand.
 * The Closing handler clears that flag again, so it is raised on opening and lowered whenever the
 * window closes. Two lines of localized instructions are read through XmlOperate, and the key
 * handler closes the window on Escape.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Hid_Driver_App
{
    /// <summary>
    /// Interaction logic for CalibrationWindow.xaml
    /// </summary>
    public partial class CalibrationWindow : Window
    {
        /// <summary>
        /// Source of the per-edge pixel offsets. It is null when the parameterless constructor is
        /// used, which makes SetShowPos use the uncorrected corners and SetShowPos_Test do nothing.
        /// </summary>
        private PartCaliGrid _curPartCaliGrid;
        private Canvas _Canvas;
        /// <summary>
        /// The single crosshair moved by SetShowPos; it is built once in InitWindow and reused for
        /// every position.
        /// </summary>
        private Path m_ShowPath;
        private TextBlock m_ToolTip1;
        private TextBlock m_ToolTip2;

        public CalibrationWindow()
        {
            InitializeComponent();
            InitWindow();
        }

        /// <summary>
        /// Owner is set after InitWindow, tying this window to the main window; the parameterless
        /// constructor leaves it without an owner.
        /// </summary>
        public CalibrationWindow(PartCaliGrid tPartCaliGrid)
        {
            InitializeComponent();
            _curPartCaliGrid = tPartCaliGrid;
            InitWindow();
            this.Owner = MainWindow.Current;
        }

        private void InitWindow()
        {
            // Hooking Closing here ensures CalibrationShow is reset however the window is closed.
            this.ShowInTaskbar = false;
            this.Closing += Window_Closing;
            _Canvas = new Canvas();
            // The new canvas replaces whatever content the XAML supplied; every shape and text
            // below is placed on it with Canvas.SetLeft and SetTop.
            this.Content = _Canvas;
            // InitPath must run before the Add and before SetShowPos, since both use m_ShowPath.
            InitPath();
            _Canvas.Children.Add(m_ShowPath);
            SetShowPos(1);

            UsbCommunication.Current.CalibrationShow = true;
            UsbCommunication.Current.CalibrationCommand(this);


            m_ToolTip1 = new TextBlock();
            // Font size scales with the stored window width: a width of 1920 gives 19.2, or 19 if
            // the width is an integer.
            m_ToolTip1.FontSize = MainWindow.Window_Width / 100;
            // The first hint sits a quarter of the way across and a third of the way down; the
            // second is placed at the same point moved 50 units lower.
            Canvas.SetLeft(m_ToolTip1, MainWindow.Window_Width / 4);
            Canvas.SetTop(m_ToolTip1, MainWindow.Window_Height / 3);
            _Canvas.Children.Add(m_ToolTip1);

            m_ToolTip2 = new TextBlock();
            m_ToolTip2.FontSize = MainWindow.Window_Width / 100;
            Canvas.SetLeft(m_ToolTip2, MainWindow.Window_Width / 4);
            Canvas.SetTop(m_ToolTip2, MainWindow.Window_Height / 3 + 50);
            _Canvas.Children.Add(m_ToolTip2);

            // Texts are filled last because both text blocks must already exist.
            InitLanguage();
        }

        //设置显示的位置
        public void SetShowPos(int iPos)
        {
            // With a PartCaliGrid, each corner is shifted by the offsets of the two edges it
            // touches: Offset_left or Offset_Right horizontally, and Offset_Up or Offset_Down
            // vertically.
            if (_curPartCaliGrid != null)
            {
                // Positions run clockwise from the top-left: 1 top-left, 2 top-right, 3
                // bottom-right, 4 bottom-left. Any other value leaves the target where it is.
                switch (iPos)
                {
                    case 1:
                        {
                            double dLeft = MainWindow.Window_Width / 10 + _curPartCaliGrid.Offset_left;
                            double dTop = MainWindow.Window_Height / 10 + _curPartCaliGrid.Offset_Up;
                            Canvas.SetLeft(m_ShowPath, dLeft);
                            Canvas.SetTop(m_ShowPath, dTop);
                        }
                        break;
                    case 2:
                        {
                            // Example: with width 1920, height 1080 and Offset_Right 5, the centre
                            // lands at left 1728 + 5 = 1733 and top 108 + Offset_Up.
                            double dLeft = MainWindow.Window_Width * 9 / 10 + _curPartCaliGrid.Offset_Right;
                            double dTop = MainWindow.Window_Height / 10 + _curPartCaliGrid.Offset_Up;
                            Canvas.SetLeft(m_ShowPath, dLeft);
                            Canvas.SetTop(m_ShowPath, dTop);
                        }
                        break;
                    case 3:
                        {
                            double dLeft = MainWindow.Window_Width * 9 / 10 + _curPartCaliGrid.Offset_Right;
                            double dTop = MainWindow.Window_Height * 9 / 10 + _curPartCaliGrid.Offset_Down;
                            Canvas.SetLeft(m_ShowPath, dLeft);
                            Canvas.SetTop(m_ShowPath, dTop);
                        }
                        break;
                    case 4:
                        {
                            double dLeft = MainWindow.Window_Width / 10 + _curPartCaliGrid.Offset_left;
                            double dTop = MainWindow.Window_Height * 9 / 10 + _curPartCaliGrid.Offset_Down;
                            Canvas.SetLeft(m_ShowPath, dLeft);
                            Canvas.SetTop(m_ShowPath, dTop);
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Without a PartCaliGrid the raw 10%/90% corners are used, e.g. 192,108 for
                // position 1 on a 1920x1080 window.
                switch (iPos)
                {
                    case 1:
                        Canvas.SetLeft(m_ShowPath, MainWindow.Window_Width / 10);
                        Canvas.SetTop(m_ShowPath, MainWindow.Window_Height / 10);
                        break;
                    case 2:
                        Canvas.SetLeft(m_ShowPath, MainWindow.Window_Width * 9 / 10);
                        Canvas.SetTop(m_ShowPath, MainWindow.Window_Height / 10);
                        break;
                    case 3:
                        Canvas.SetLeft(m_ShowPath, MainWindow.Window_Width * 9 / 10);
                        Canvas.SetTop(m_ShowPath, MainWindow.Window_Height * 9 / 10);
                        break;
                    case 4:
                        Canvas.SetLeft(m_ShowPath, MainWindow.Window_Width / 10);
                        Canvas.SetTop(m_ShowPath, MainWindow.Window_Height * 9 / 10);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Adds eight crosshairs at once: the four offset-corrected corners, then the four
        /// uncorrected ones, all shown together. Each call adds another eight new paths to the
        /// canvas.
        /// </summary>
        public void SetShowPos_Test()
        {
            if (_curPartCaliGrid != null)
            {
                double dLeft = MainWindow.Window_Width / 10 + _curPartCaliGrid.Offset_left;
                double dTop = MainWindow.Window_Height / 10 + _curPartCaliGrid.Offset_Up;
                // A fresh Path is needed for every spot because a WPF element can have only one
                // parent and one canvas position.
                Path tPath = InitPath_test();
                Canvas.SetLeft(tPath, dLeft);
                Canvas.SetTop(tPath, dTop);
                _Canvas.Children.Add(tPath);


                dLeft = MainWindow.Window_Width * 9 / 10 + _curPartCaliGrid.Offset_Right;
                dTop = MainWindow.Window_Height / 10 + _curPartCaliGrid.Offset_Up;
                tPath = InitPath_test();
                Canvas.SetLeft(tPath, dLeft);
                Canvas.SetTop(tPath, dTop);
                _Canvas.Children.Add(tPath);

                dLeft = MainWindow.Window_Width * 9 / 10 + _curPartCaliGrid.Offset_Right;
                dTop = MainWindow.Window_Height * 9 / 10 + _curPartCaliGrid.Offset_Down;
                tPath = InitPath_test();
                Canvas.SetLeft(tPath, dLeft);
                Canvas.SetTop(tPath, dTop);
                _Canvas.Children.Add(tPath);


                dLeft = MainWindow.Window_Width / 10 + _curPartCaliGrid.Offset_left;
                dTop = MainWindow.Window_Height * 9 / 10 + _curPartCaliGrid.Offset_Down;
                tPath = InitPath_test();
                Canvas.SetLeft(tPath, dLeft);
                Canvas.SetTop(tPath, dTop);
                _Canvas.Children.Add(tPath);


                // These four use no offsets and match the positions SetShowPos uses without a
                // PartCaliGrid.
                tPath = InitPath_test();
                Canvas.SetLeft(tPath, MainWindow.Window_Width / 10);
                Canvas.SetTop(tPath, MainWindow.Window_Height / 10);
                _Canvas.Children.Add(tPath);


                tPath = InitPath_test();
                Canvas.SetLeft(tPath, MainWindow.Window_Width * 9 / 10);
                Canvas.SetTop(tPath, MainWindow.Window_Height / 10);
                _Canvas.Children.Add(tPath);


                tPath = InitPath_test();
                Canvas.SetLeft(tPath, MainWindow.Window_Width * 9 / 10);
                Canvas.SetTop(tPath, MainWindow.Window_Height * 9 / 10);
                _Canvas.Children.Add(tPath);


                tPath = InitPath_test();
                Canvas.SetLeft(tPath, MainWindow.Window_Width / 10);
                Canvas.SetTop(tPath, MainWindow.Window_Height * 9 / 10);
                _Canvas.Children.Add(tPath);
            }
        }

        /// <summary>
        /// The target is three concentric circles of radius 10, 25 and 40, plus two 80-unit lines
        /// crossing at (0,0). Because the geometry is centred on the origin, the point given to
        /// Canvas.SetLeft/SetTop becomes the crosshair's centre.
        /// </summary>
        private void InitPath()
        {
            m_ShowPath = new Path();
            m_ShowPath.Stroke = Brushes.Red;
            m_ShowPath.Fill = Brushes.LightBlue;
            m_ShowPath.StrokeThickness = 2;

            GeometryGroup geometryGroup = new GeometryGroup();
            // Nonzero fill with three circles of the same winding fills the whole 40-radius disc
            // light blue, while the red stroke still outlines every ring.
            geometryGroup.FillRule = FillRule.Nonzero;
            m_ShowPath.Data = geometryGroup;

            EllipseGeometry circle1 = new EllipseGeometry();
            circle1.RadiusX = 10;
            circle1.RadiusY = 10;
            geometryGroup.Children.Add(circle1);

            circle1 = new EllipseGeometry();
            circle1.RadiusX = 25;
            circle1.RadiusY = 25;
            geometryGroup.Children.Add(circle1);

            circle1 = new EllipseGeometry();
            circle1.RadiusX = 40;
            circle1.RadiusY = 40;
            geometryGroup.Children.Add(circle1);

            LineGeometry LineGeometry1 = new LineGeometry();
            LineGeometry1.StartPoint = new Point(-40, 0);
            LineGeometry1.EndPoint = new Point(40, 0);
            geometryGroup.Children.Add(LineGeometry1);

            LineGeometry1 = new LineGeometry();
            LineGeometry1.StartPoint = new Point(0, -40);
            LineGeometry1.EndPoint = new Point(0, 40);
            geometryGroup.Children.Add(LineGeometry1);
        }

        /// <summary>
        /// Builds the same crosshair as InitPath but returns a new, unattached Path for
        /// SetShowPos_Test. The two builders are separate, so a shape change in one does not carry
        /// over to the other.
        /// </summary>
        private Path InitPath_test()
        {
            Path tPath = new Path();
            tPath.Stroke = Brushes.Red;
            tPath.Fill = Brushes.LightBlue;
            tPath.StrokeThickness = 2;

            GeometryGroup geometryGroup = new GeometryGroup();
            geometryGroup.FillRule = FillRule.Nonzero;
            tPath.Data = geometryGroup;

            EllipseGeometry circle1 = new EllipseGeometry();
            circle1.RadiusX = 10;
            circle1.RadiusY = 10;
            geometryGroup.Children.Add(circle1);

            circle1 = new EllipseGeometry();
            circle1.RadiusX = 25;
            circle1.RadiusY = 25;
            geometryGroup.Children.Add(circle1);

            circle1 = new EllipseGeometry();
            circle1.RadiusX = 40;
            circle1.RadiusY = 40;
            geometryGroup.Children.Add(circle1);

            LineGeometry LineGeometry1 = new LineGeometry();
            LineGeometry1.StartPoint = new Point(-40, 0);
            LineGeometry1.EndPoint = new Point(40, 0);
            geometryGroup.Children.Add(LineGeometry1);

            LineGeometry1 = new LineGeometry();
            LineGeometry1.StartPoint = new Point(0, -40);
            LineGeometry1.EndPoint = new Point(0, 40);
            geometryGroup.Children.Add(LineGeometry1);
            return tPath;
        }

        private void InitLanguage()
        {
            // Entries come from the CalibrationWindow section of the current language file; a
            // missing entry yields empty text.
            m_ToolTip1.Text = GetButtonLange("ToolTip1");
            m_ToolTip2.Text = GetButtonLange("ToolTip2");
        }

        private string GetButtonLange(string strName)
        {
            return XmlOperate.GetButtonContent("CalibrationWindow", strName);
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Keyboard.IsKeyDown reads the live key state rather than e.Key, so the window also
            // closes if another key raises the event while Escape is held.
            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.Escape))
            {
                this.Close();
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Clearing the flag here pairs with setting it in InitWindow; the close itself is
            // never cancelled.
            UsbCommunication.Current.CalibrationShow = false;
        }
    }
}
