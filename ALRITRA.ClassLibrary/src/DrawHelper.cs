/*
 * Static GDI+ helpers that make new bitmaps: GetThumbnail resizes or center-crops an image onto a
 * fresh canvas, and TwistImage moves each pixel along a sine wave. CreateVerificationImage draws
 * randomly styled characters with noise and then passes the result through TwistImage.
 * GetThumbnail and TwistImage both dispose the image they are given, so callers own only the
 * returned bitmap and must not touch the input afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ALRITRA.ClassLibrary
{
    public sealed class DrawHelper
    {        
        /// <summary>
        /// 生成新的图片
        /// </summary>
        /// <param name="image">源图Image</param>
        /// <param name="width">新图片的宽度</param>
        /// <param name="height">新图片的高度</param>
        /// <param name="mode">处理方式</param>
        /// <returns>返回新图Bitmap</returns>
        public static Bitmap GetThumbnail(Image image, int width, int height, int mode)
        {
            int fillX = 0;
            int fillY = 0;
            int imageWidth = image.Width;
            int imageHeight = image.Height;
            // Modes 1 and 2 recompute one target side to keep the source aspect ratio, mode 3
            // keeps the requested size and crops the source, and mode 0 or any other value
            // stretches the whole source. All of this math is integer and truncates.
            switch (mode)
            {
                //以宽度自动计算高度
                case 1:
                    // Example: an 800×600 source with width 200 gives height 600*200/800 = 150.
                    height = image.Height * width / image.Width;
                    break;
                //以高度自动计算宽度
                case 2:
                    // Example: 800×600 with height 300 gives width 800*300/600 = 400.
                    width = image.Width * height / image.Height;
                    break;
                //裁剪
                case 3:
                    //图片宽高比比例大于新图片比例
                    if ((double)image.Width / image.Height > (double)width / height)
                    {
                        // The source is wider than the target shape, so the full height is kept
                        // and a centered strip is taken. Example: 800×600 into 200×200 gives
                        // imageWidth 600, fillX (800-600)/2 = 100, and source rectangle
                        // (100,0,600,600).
                        imageWidth = image.Height * width / height;
                        imageHeight = image.Height;
                        fillX = (image.Width - imageWidth) / 2;
                        fillY = 0;
                    }
                    else
                    {
                        // The source is taller or the same shape, so the full width is kept and
                        // the top and bottom are cut equally. Example: 600×800 into 200×100 gives
                        // imageHeight 300 and fillY 250.
                        imageWidth = image.Width;
                        imageHeight = image.Width * height / width;
                        fillX = 0;
                        fillY = (image.Height - imageHeight) / 2;
                    }
                    break;
                //缩放
                case 0:
                    break;
            }
            // The finally block disposes the source image on every path, including when creating
            // or drawing the bitmap throws.
            try
            {
                //初始化图板
                Bitmap resultBmp = new Bitmap(width, height);
                using (Graphics graphic = Graphics.FromImage(resultBmp))
                {
                    //设置质量
                    graphic.InterpolationMode = InterpolationMode.High;
                    graphic.SmoothingMode = SmoothingMode.HighQuality;
                    //清除画布,背景设置透明
                    graphic.Clear(Color.Transparent);
                    // The source rectangle is scaled in pixel units onto the whole width × height
                    // canvas; in modes 0 to 2 that rectangle is the entire image.
                    graphic.DrawImage(image, new Rectangle(0, 0, width, height), new Rectangle(fillX, fillY, imageWidth, imageHeight), GraphicsUnit.Pixel);
                    return resultBmp;
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                //释放资源
                image.Dispose();
            }
        }
        
        /// <summary>
        /// 实现图像扭曲
        /// </summary>
        /// <param name="bitmap">Bitmap对象</param>
        /// <param name="vertical">扭曲方向，true为横向，false为纵向</param>
        /// <param name="multiple">扭曲系数 0 ~ 1.0</param>
        /// <param name="phase">内部正弦曲线的初相，范围应当在0 ~ 2Pi之内</param>
        /// <returns></returns>
        public static Bitmap TwistImage(Bitmap bitmap, bool vertical, double multiple, double phase)
        {
            double PI2 = 2 * Math.PI;
            // The output has the source size and starts white, so spots that no moved pixel lands
            // on stay white.
            Bitmap destBmp = new Bitmap(bitmap.Width, bitmap.Height);
            // 将位图背景填充为白色
            Graphics graph = Graphics.FromImage(destBmp);
            graph.Clear(Color.White);
            graph.Dispose();

            // 扭曲图像
            double d = vertical ? destBmp.Height : destBmp.Width;
            // d is one full sine period: the height when vertical is true, otherwise the width.
            // Each source pixel (i, j) is pushed to a shifted spot rather than sampled from one.
            for (int i = 0; i < destBmp.Width; i++)
            {
                for (int j = 0; j < destBmp.Height; j++)
                {
                    double newPhase = 0;
                    // 计算内部正弦曲线的偏移值，并添加可变的初相
                    newPhase = vertical ? PI2 * j / d : PI2 * i / d;
                    // Example: vertical true, height 40, j = 10, phase 0 gives newPhase π/2, so
                    // sin is 1; with multiple 3 the pixel moves to x = i + 3.
                    newPhase += phase;
                    double xOffset = Math.Sin(newPhase);
                    int x = 0;
                    int y = 0;
                    // 计算原图中对应点的位置
                    x = vertical ? i + (int)(xOffset * multiple) : i;
                    // With vertical true the shift is sideways and depends on row j; otherwise it
                    // is up or down and depends on column i. The int cast truncates, so a product
                    // under 1 in size moves nothing.
                    y = vertical ? j : j + (int)(xOffset * multiple);
                    Color color = bitmap.GetPixel(i, j);
                    // Pixels pushed past an edge are dropped, and when two pixels land on one spot
                    // the later one in loop order wins.
                    if (x >= 0 && x < destBmp.Width)
                    {
                        if (y >= 0 && y < destBmp.Height)
                        {
                            destBmp.SetPixel(x, y, color);
                        }
                    }
                }
            }
            // 释放原图占用的资源
            bitmap.Dispose();
            return destBmp;
        }
        
        /// <summary>
        /// 创建验证码图片
        /// </summary>
        /// <param name="code">验证码</param>
        /// <returns>验证码的图片</returns>
        public static Bitmap CreateVerificationImage(string code, int width, int height)
        {
            // Each character gets a cell width pixels wide, so "ABCD" with width 20 makes an
            // 80-pixel image, and an empty code gives width 0, which the Bitmap constructor
            // rejects. The steps are a white fill, lines, characters, dots, a border, then
            // TwistImage, which disposes map.
            int imgwidth = code.Length * width;
            // 新建画布
            Bitmap map = new Bitmap(imgwidth, height);
            Graphics graph = Graphics.FromImage(map);
            // 清除所有的背景填充为白色
            graph.Clear(Color.White);

            RandomHelper randomObj = new RandomHelper();

            // 定义字符图案
            Font[] fontitems = new Font[] {
                                            new Font("Georgia",randomObj.GetRandomInt(width-5,width-2),FontStyle.Regular),                          
                                            new Font("Arial",randomObj.GetRandomInt(width-5,width-2),FontStyle.Regular),
                                            new Font("Comic Sans MS",randomObj.GetRandomInt(width-5,width-2),FontStyle.Regular),
                                            new Font("Times New Roman",randomObj.GetRandomInt(width-5,width-2),FontStyle.Regular),
                                            new Font("Georgia",randomObj.GetRandomInt(width-5,width-2),FontStyle.Bold),                                             
                                            new Font("Arial",randomObj.GetRandomInt(width-5,width-2),FontStyle.Bold),
                                            new Font("Comic Sans MS",randomObj.GetRandomInt(width-5,width-2),FontStyle.Bold),
                                            new Font("Times New Roman",randomObj.GetRandomInt(width-5,width-2),FontStyle.Bold)
                                         };

            // 绘制干扰线2条
            for (int i = 0; i < 2; i++)
            {
                // The silver lines are drawn before the text so that the characters paint over
                // them.
                int startx = randomObj.GetRandomInt(map.Width - 1);
                int endx = randomObj.GetRandomInt(map.Width - 1);
                int starty = randomObj.GetRandomInt(map.Height - 1);
                int endy = randomObj.GetRandomInt(map.Height - 1);
                graph.DrawLine(new Pen(Color.Silver), startx, starty, endx, endy);
            }

            // 绘制每一个字符
            int left = -width;
            int top = 0;
            // left starts at -width and gains about width-3 to width-1 per character, so the first
            // glyph sits near x = 0 and later glyphs overlap a little; top jitters by a pixel or
            // two.
            for (int i = 0; i < code.Length; i++)
            {
                // 随机一次偏移X轴
                left += randomObj.GetRandomInt(width - 3, width - 1);
                // 随机一次偏移Y轴
                top = randomObj.GetRandomInt(-1, 2);

                // 获取字符串
                string str = code.Substring(i, 1);
                // 随机获取字符颜色
                System.Drawing.Brush color = new SolidBrush(randomObj.GetRandomColor());
                // 设置字符画的位置
                Point pt = new System.Drawing.Point(left, top);
                // 设置验证码的字符画
                graph.DrawString(str, fontitems[randomObj.GetRandomInt(fontitems.Length - 1)], color, pt);
            }

            // 绘制干扰色彩的点
            for (int i = 0; i < 10; i++)
            {
                // 定义点的坐标
                int x = randomObj.GetRandomInt(map.Width - 1);
                // The dots are set directly on the bitmap after the text, so they can land on
                // glyphs.
                int y = randomObj.GetRandomInt(map.Height - 1);
                // 设置像素RGB
                map.SetPixel(x, y, Color.FromArgb(randomObj.GetRandomInt(0, 255), randomObj.GetRandomInt(0, 255), randomObj.GetRandomInt(0, 255)));
            }

            // 设置边框1px
            graph.DrawRectangle(new Pen(Color.LightGray, 1), 0, 0, imgwidth - 1, height - 1);

            // 扭曲图象                
            return TwistImage(map, true, randomObj.GetRandomInt(2, 5), randomObj.GetRandomInt(4, 6));
        }        
    }
}
