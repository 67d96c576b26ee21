/*
 * Describes an LED screen as named rectangular blocks and renders them into a 24-bit bitmap.
 * OnPaint locks the bitmap and clears it to the background colour. It then asks LEDDrawerProvider
 * to draw each block's text into that block's bounds and alignment. Next it raises Paint with the
 * still-locked BitmapData so handlers can add pixels, and finally unlocks the bitmap. Block names
 * match case-insensitively. GetInstance_TS4_132x65 builds a sample five-block layout and needs
 * LEDDrawerProvider.Initialize to have run first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using System.Drawing.Imaging;

namespace Solvelio.Windows.Drawing.LEDGraphics
{
    /// <summary>
    /// The BitmapData is usable only during the Paint event, because OnPaint unlocks the bitmap
    /// once handlers return.
    /// </summary>
    public class LedGraphicPaintEventArgs : EventArgs
    {
        private BitmapData bmpData;
        public BitmapData BmpData
        {
            get { return bmpData; }
            set { bmpData = value; }
        }

        public LedGraphicPaintEventArgs(BitmapData bmpData)
        {
            this.bmpData = bmpData;
        }
    }

    public class LedGraphicLayout : IEnumerable
    {
        public event LedGraphicPaintEventHandler Paint;

        private Dictionary<string, LedGraphicBlock> blocks;

        public LedGraphicLayout()
        {
            // Because of OrdinalIgnoreCase, "Price" and "price" name the same block.
            blocks = new Dictionary<string, LedGraphicBlock>(StringComparer.OrdinalIgnoreCase);
        }

        public void Add(LedGraphicBlock item)
        {
            // A name already present, compared case-insensitively, makes Dictionary.Add throw. The
            // indexer setter instead adds or replaces.
            blocks.Add(item.Name, item);
        }

        public void Remove(LedGraphicBlock item)
        {
            // Removes whatever block holds that name, even if it is a different object from item.
            blocks.Remove(item.Name);
        }

        public LedGraphicBlock this[string name]
        {
            get { return blocks[name]; }
            set { blocks[name] = value; }
        }

        public bool Contains(string name)
        {
            return blocks.ContainsKey(name);
        }

        /// <summary>
        /// Yields the dictionary's values, and this order is the order in which OnPaint draws the
        /// blocks.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return blocks.Values.GetEnumerator();
        }

        /// <summary>
        /// 计算需要绘制的数据
        /// </summary>
        public void OnPaint(Bitmap bmp,LEDDrawerProvider drawer)
        {
            //启用数据模式
            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            // Clearing first means only what is drawn in this pass shows. The background is white
            // with black ink, or black with white ink when LEDFont.BlackBackgroundWhiteText is set.
            Clear(bmpData);

            //绘制每个区域的数据
            foreach (LedGraphicBlock block in this)
            {
                // LEDDrawerProvider throws if no font matches a block's LineHeight, and then the
                // bitmap is left locked.
                drawer.DrawString(bmpData, block.LineHeight, block.Text, block.Bounds, block.LineAlignment);
            }

            // Handlers write into the same locked buffer and must use Stride for row offsets.
            if (Paint != null)
            {
                Paint(this, new LedGraphicPaintEventArgs(bmpData));
            }

            //解除锁定
            bmp.UnlockBits(bmpData);
        }

        /// <summary>
        /// Writes 0xFF (0x00 for a black background) to all three channels of each pixel. Rows are padded to a multiple of 4
        /// bytes, so the pointer skips Stride - Width*3 bytes per row. For example, 133 pixels take
        /// 399 bytes in a 400-byte stride, so 1 byte is skipped.
        /// </summary>
        private unsafe void Clear(BitmapData bmpData)
        {
            // Scan0 is the first byte of the top row, and each pixel is stored as three bytes.
            byte* ptr = (byte*)(void*)bmpData.Scan0;
            for (int y = 0; y < bmpData.Height; y++)
            {
                for (int x = 0; x < bmpData.Width; x++)
                {
                    for (int b = 0; b < 3; b++) 
                    {
                        *ptr = LEDFont.BlackBackgroundWhiteText ? (byte)0x00 : (byte)0xFF;
                        ptr++;
                    }
                }
                ptr += bmpData.Stride - bmpData.Width * 3;
            }
        }

        private unsafe void Fill(Bitmap bmp)
        {
            //启用数据模式
            BitmapData bmpData = bmp.LockBits(new Rectangle(0, 0, bmp.Width, bmp.Height),
                ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);

            //清空数据
            byte* ptr = (byte*)(void*)bmpData.Scan0;
            for (int y = 0; y < bmpData.Height; y++)
            {
                for (int x = 0; x < bmpData.Width; x++)
                {
                    for (int b = 0; b < 3; b++) 
                    {
                        *ptr = 0x00;
                        ptr++;
                    }
                }
                ptr += bmpData.Stride - bmpData.Width * 3;
            }

            //解除锁定
            bmp.UnlockBits(bmpData);
        }

        /// <summary>
        /// The byte offset is Stride*y + x*3; for example, Stride 400 with x 10 and y 2 gives 830.
        /// All three channels are set to 0 (black). x and y must lie inside the locked area.
        /// </summary>
        public unsafe void SetPixel(BitmapData bmpData, int x, int y)
        {
            byte* ptr = (byte*)(void*)bmpData.Scan0;
            ptr = ptr + bmpData.Stride * y + x * 3;
            for (int b = 0; b < 3; b++)
            {
                *ptr = 0x00;
                ptr++;
            }
        }

        /// <summary>
        /// GetInstance_TS4_132x65()方法，静态实例
        /// </summary>
        /// <returns></returns>
        public static LedGraphicLayout GetInstance_TS4_132x65()
        {
            // Name spans the full 132-pixel width at the top. Tare and Price form a 56-pixel left
            // column, while Weight and Amount start at x 63 and are 64 wide, ending at 127. The
            // two value rows sit at y 14 and y 38, each 24 high.
            var layout = new LedGraphicLayout();

            layout.Add(new LedGraphicBlock()
            {
                Name = "Name",
                Bounds = new Rectangle(0, 0, 132, 12)
            });

            layout.Add(new LedGraphicBlock()
            {
                Name = "Tare",
                Bounds = new Rectangle(0, 14, 56, 24),
                LineAlignment = StringAlignment.Far
            });

            layout.Add(new LedGraphicBlock()
            {
                Name = "Weight",
                Bounds = new Rectangle(0 + 63, 14, 64, 24),
                LineAlignment = StringAlignment.Far
            });

            layout.Add(new LedGraphicBlock()
            {
                Name = "Price",
                Bounds = new Rectangle(0, 38, 56, 24),
                LineAlignment = StringAlignment.Far
            });

            layout.Add(new LedGraphicBlock()
            {
                Name = "Amount",
                Bounds = new Rectangle(0 + 63, 38, 64, 24),
                LineAlignment = StringAlignment.Far
            });

            // Fixed sample values that fill the demo layout.
            var tare = "13.456";
            var weight = "123.456";
            var price = "123.45";
            var amount = "1234.56";

            var kgUnit = "kg";
            var pricePerKgSymbol = LEDFont.YUAN_PER_KG;
            var amountSymbol = "￥";

            // The unit is added only when the value plus unit fits the block's width. Otherwise
            // the bare number is shown, so the digits are never clipped.
            if (LEDDrawerProvider.GetInstance().MeasureString(layout["Tare"].LineHeight, tare + kgUnit).Width <= layout["Tare"].Bounds.Width)
            {
                tare += kgUnit;
            }

            if (LEDDrawerProvider.GetInstance().MeasureString(layout["Weight"].LineHeight, weight + kgUnit).Width <= layout["Weight"].Bounds.Width)
            {
                weight += kgUnit;
            }

            if (LEDDrawerProvider.GetInstance().MeasureString(layout["Price"].LineHeight, price + pricePerKgSymbol).Width <= layout["Price"].Bounds.Width)
            {
                price += pricePerKgSymbol;
            }

            // The currency symbol goes in front of the amount, so it is measured as symbol plus
            // number.
            if (LEDDrawerProvider.GetInstance().MeasureString(layout["Amount"].LineHeight, amountSymbol + amount).Width <= layout["Amount"].Bounds.Width)
            {
                amount = amountSymbol + amount;
            }

            // The name text is not measured; it relies on the block's alignment for clipping.
            layout["Name"].Text = "Apple - 山东红富士";
            layout["Tare"].Text = tare;
            layout["Weight"].Text = weight;
            layout["Price"].Text = price;
            layout["Amount"].Text = amount;

            return layout;
        }
    }
}
