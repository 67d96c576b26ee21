/*
 * Checks that bill printing renders into bitmaps. After Update, each header, body and footer part
 * exposes a Content image, and BillDocument stacks the three into one 384-pixel-wide receipt. The
 * helpers build a solid black logo, a three-row sales table bound to a body with five mappings,
 * and an ink test over a horizontal band through DrawingTests. The assertions compare heights,
 * single pixels and pixel counts, not whole images. One test switches the thread culture and
 * restores it in a finally block.
 */
using System.Data;
using System.Drawing;
using Solvelio.Windows.Controls;
using Solvelio.Windows.Controls.Printing;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class BillTests
    {
        /// <summary>
        /// Solid black, so every pixel of the logo counts as ink.
        /// </summary>
        private static Bitmap Logo(int width, int height)
        {
            Bitmap logo = new Bitmap(width, height);
            using (Graphics g = Graphics.FromImage(logo))
                g.Clear(Color.Black);
            return logo;
        }

        /// <summary>
        /// Each Total is UnitPrice times Quantity (2 × 3 = 6, 1.5 × 1 = 1.5, 1.1 × 2 = 2.2), and
        /// they sum to the 9.70 that the first test draws; only the first row has a Rate below 100.
        /// </summary>
        private static DataTable Sales()
        {
            DataTable table = new DataTable();
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("UnitPrice", typeof(decimal));
            table.Columns.Add("Quantity", typeof(decimal));
            table.Columns.Add("Total", typeof(decimal));
            table.Columns.Add("Rate", typeof(decimal));
            table.Rows.Add("Apple", 2m, 3m, 6m, 85m);
            table.Rows.Add("Bread", 1.5m, 1m, 1.5m, 100m);
            table.Rows.Add("Milk", 1.1m, 2m, 2.2m, 100m);
            return table;
        }

        /// <summary>
        /// Each test body gets these same rows and mappings, so two bodies bound here differ only
        /// in what a test changes afterwards.
        /// </summary>
        private static void Bind(BillBody body)
        {
            body.DataSource = Sales();
            body.SetMapping("Name", "Product", "Item", 18);
            body.SetMapping("Price", "UnitPrice", "Price", 7);
            body.SetMapping("Qty", "Quantity", "Qty", 7);
            body.SetMapping("Amount", "Total", "Amount", 8);
            body.SetMapping("Discount", "Rate", "Dsc", 8);
        }

        /// <summary>
        /// Looks at a band the full width of the image, from row top for height rows.
        /// </summary>
        private static bool HasInk(Image image, int top, int height)
        {
            return DrawingTests.CountPixels((Bitmap)image, new Rectangle(0, top, image.Width, height), DrawingTests.IsInk) > 0;
        }

        [Fact]
        public void DocumentStacksHeaderRowsAndFooterIntoOneReceipt()
        {
            BillDocument document = new BillDocument();
            document.Header.Texts.Add(new BillText { Text = "Corner Shop", Size = 1 });
            document.Header.Image = Logo(100, 40);
            Bind(document.Body);
            // The handler draws its line at e.Y and returns 30; the assertion below expects the
            // body to be taller than 30 + 3 × 15 = 75 pixels.
            document.Body.TotalPaint += (sender, e) =>
            {
                e.Graphics.DrawString("Total 9.70", new Font(FontFamily.GenericSansSerif, 14f), Brushes.Black, e.ClipRectangle.Left, e.Y);
                return 30;
            };
            document.Footer.Texts.Add(new BillText { Text = "Thank you" });
            document.Update();

            Image header = document.Header.Content, body = document.Body.Content, footer = document.Footer.Content;
            Assert.Equal(384, document.Content.Width);
            // The parts are stacked with nothing between them.
            Assert.Equal(header.Height + body.Height + footer.Height, document.Content.Height);
            Assert.True(header.Height > 40 && body.Height > 30 + 3 * 15);
            // The first 40 rows hold the 40-high logo, and the rows below it, down to the end of
            // the header, hold the header text.
            Assert.True(HasInk(document.Content, 0, 40));
            Assert.True(HasInk(document.Content, 40, header.Height - 40));
            Assert.True(HasInk(document.Content, header.Height, body.Height));
            Assert.True(HasInk(document.Content, header.Height + body.Height, footer.Height));
        }

        [Fact]
        public void ImagesFollowTheirPositionAndPadding()
        {
            BillHeaderFooter logoOnly = new BillHeaderFooter { Image = Logo(100, 40) };
            logoOnly.Update();
            // With no texts, the part is only as tall as the logo.
            Assert.Equal(40, logoOnly.Content.Height);

            BillHeaderFooter stretched = new BillHeaderFooter { Image = Logo(100, 40), ImagePosition = ImagePosition.FillStretch };
            stretched.Update();
            // FillStretch widens the 100 × 40 logo to the full 384 width at the same ratio: 384 ×
            // 40 / 100 = 153 in integer arithmetic, and pixel (380, 150) shows the image reaches
            // the far corner.
            Assert.Equal(384 * 40 / 100, stretched.Content.Height);
            Assert.True(DrawingTests.IsInk(((Bitmap)stretched.Content).GetPixel(380, 150)));

            BillHeaderFooter padded = new BillHeaderFooter { Image = Logo(100, 40), ImagePosition = ImagePosition.Left, Padding = new System.Windows.Forms.Padding(20, 0, 0, 0) };
            padded.Texts.Add(new BillText { Text = "x" });
            padded.Update();
            // The 20-pixel left padding leaves x = 10 blank, while the logo is already drawn at x
            // = 25.
            Assert.False(DrawingTests.IsInk(((Bitmap)padded.Content).GetPixel(10, 10)));
            Assert.True(DrawingTests.IsInk(((Bitmap)padded.Content).GetPixel(25, 10)));

            // A side image below a top padding, and a logo with no texts at all.
            BillHeaderFooter side = new BillHeaderFooter { Image = Logo(100, 40), ImagePosition = ImagePosition.Right, Padding = new System.Windows.Forms.Padding(0, 10, 0, 5) };
            side.Update();
            // 10 + 40 + 5 = 55, for top padding, logo and bottom padding; (380, 49) lies in the
            // logo's last row at the right edge.
            Assert.Equal(10 + 40 + 5, side.Content.Height);
            Assert.True(DrawingTests.IsInk(((Bitmap)side.Content).GetPixel(380, 49)));
            // A null Texts list gives the same result as an empty one.
            BillHeaderFooter bare = new BillHeaderFooter { Image = Logo(100, 40), Texts = null };
            bare.Update();
            Assert.Equal(40, bare.Content.Height);
            Assert.True(HasInk(bare.Content, 0, 40));
        }

        [Fact]
        public void BodyDrawsItsSummaryTextsAndTheDiscountTakenOff()
        {
            BillBody plain = new BillBody();
            Bind(plain);
            plain.Update();
            BillBody summary = new BillBody();
            Bind(summary);
            summary.Texts.Add(new BillText { Title = "Cashier", Text = "Ann" });
            summary.Update();
            Assert.True(summary.Content.Height > plain.Content.Height);
            // Ink must appear in a band at the top that is as tall as the height the summary text
            // added.
            Assert.True(HasInk(summary.Content, 0, summary.Content.Height - plain.Content.Height));

            // plain is redrawn with the discount shown as taken off, while kept is a fresh body
            // with the default, so the discount display is the only difference between them.
            plain.IsDiscountOff = true;
            plain.Update();
            BillBody kept = new BillBody();
            Bind(kept);
            kept.Update();
            // The first row's discount cell: "85%" as kept, "15%" when shown as taken off.
            Rectangle cell = new Rectangle(144, 0, 64, plain.Content.Height);
            int differs = 0;
            for (int x = cell.Left; x < cell.Right; x++)
                for (int y = 0; y < cell.Height; y++)
                    if (((Bitmap)plain.Content).GetPixel(x, y) != ((Bitmap)kept.Content).GetPixel(x, y)) differs++;
            // Any pixel that differs in the cell is enough to pass.
            Assert.True(differs > 0);
        }

        [Fact]
        public void BodyPaintsPricesUnderCommaAndTurkishCultures()
        {
            // Saved here and restored in finally, so later tests on this thread keep their
            // culture.
            System.Globalization.CultureInfo saved = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE writes decimals with a comma, and tr-TR has its own case rules for the
                // letter i.
                foreach (string name in new[] { "de-DE", "tr-TR" })
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
                    // Decimal equality ignores scale, so 2.5m and 2.50m compare equal; this checks
                    // the value, not the digits kept.
                    Assert.Equal(2.50m, BillBody.FormatNumber(2.5m));
                    BillBody body = new BillBody();
                    Bind(body);
                    body.Update();
                    // The culture name serves as the failure message.
                    Assert.True(HasInk(body.Content, 0, body.Content.Height), name);
                }
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void DocumentColoursReachTheDrawnText()
        {
            BillDocument document = new BillDocument();
            document.Header.Texts.Add(new BillText { Text = "Corner Shop", Size = 2 });
            Bind(document.Body);
            document.ForeColor = Color.Red;
            document.BackColor = Color.LightYellow;
            document.Update();

            Bitmap content = (Bitmap)document.Content;
            // (383, 1) is the top-right corner and should be background; ToArgb compares only the
            // colour values, because Color equality also compares names.
            Assert.Equal(Color.LightYellow.ToArgb(), content.GetPixel(383, 1).ToArgb());
            // Strongly red pixels in the header band show that ForeColor reached the text.
            Assert.True(DrawingTests.CountPixels(content, new Rectangle(0, 0, 384, document.Header.Content.Height), c => c.R > 200 && c.G < 80) > 0);
        }
    }
}
