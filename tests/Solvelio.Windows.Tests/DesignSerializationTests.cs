/*
 * Round-trips control settings through the design serialization layer. A property list taken from
 * one TitleLabel or FormEx with GetProperties is applied to a fresh instance with SetProperties,
 * and a keyboard layout written as an XML string is read into a SerializeModel tree. The tests
 * check that colours, fonts, alignment, flags and an image survive the trip, and that names
 * missing from a list leave the target's values alone. They also check that clearing the image on
 * the source clears it on the target.
 */
using System.Drawing;
using System.IO;
using System.Text;
using Solvelio.Design.Serialization;
using Solvelio.Windows.Controls;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class DesignSerializationTests
    {
        [Fact]
        public void TitleLabelPropertiesRestoreIntoAnotherTitleLabel()
        {
            TitleLabel source = new TitleLabel();
            source.Title = "Total";
            source.TitleWidth = 70;
            source.BorderWidth = 2;
            source.BorderColor = Color.FromArgb(10, 20, 30);
            source.ForeColor = Color.FromArgb(200, 0, 0);
            source.TitleForeColor = Color.FromArgb(0, 0, 200);
            source.Font = new Font(FontFamily.GenericSansSerif, 14f, FontStyle.Bold);
            source.TextAlignment = StringAlignment.Far;
            source.AutoArrange = false;

            TitleLabel target = new TitleLabel();
            target.SetProperties(source.GetProperties());

            Assert.Equal("Total", target.Title);
            Assert.Equal(70, target.TitleWidth);
            Assert.Equal(2, target.BorderWidth);
            // Colours are compared through ToArgb because Color equality also compares how a
            // colour was made, so two colours holding the same ARGB value can still be unequal as
            // structs.
            Assert.Equal(source.BorderColor.ToArgb(), target.BorderColor.ToArgb());
            Assert.Equal(source.ForeColor.ToArgb(), target.ForeColor.ToArgb());
            Assert.Equal(source.TitleForeColor.ToArgb(), target.TitleForeColor.ToArgb());
            Assert.Equal(source.Font.Name, target.Font.Name);
            Assert.Equal(14f, target.Font.Size);
            Assert.True(target.Font.Bold);
            Assert.Equal(StringAlignment.Far, target.TextAlignment);
            Assert.False(target.AutoArrange);
        }

        [Fact]
        public void SetPropertiesKeepsCurrentValuesForAbsentNames()
        {
            TitleLabel target = new TitleLabel();
            target.Title = "kept";
            target.BorderWidth = 3;
            PropertyList properties = new PropertyList();
            // Only TitleWidth is listed, so SetProperties must treat the list as a partial update:
            // Title and BorderWidth keep the values set just above.
            properties.Add(new Property("TitleWidth", 40));

            target.SetProperties(properties);

            Assert.Equal(40, target.TitleWidth);
            Assert.Equal("kept", target.Title);
            Assert.Equal(3, target.BorderWidth);
        }

        [Fact]
        public void SerializeModelReadsALayout()
        {
            string xml =
                "<SerializeModel><Width>300</Width><Height>120</Height>" +
                "<BackColor A=\"255\" R=\"29\" G=\"28\" B=\"33\" />" +
                "<Controls>" +
                "<SerializeModel><Left>5</Left><Top>6</Top><Width>40</Width><Height>30</Height>" +
                "<Text>q</Text><Tag>Q</Tag><TypeName>Character</TypeName></SerializeModel>" +
                "<SerializeModel><Left>50</Left><Top>6</Top><Width>80</Width><Height>30</Height>" +
                "<TypeName>Backspace</TypeName></SerializeModel>" +
                "</Controls></SerializeModel>";

            // The root model holds the form size and back colour, and each nested SerializeModel
            // under Controls is one key with its bounds, label text, Tag and TypeName.
            SerializeModel model = SerializeModel.Deserialize(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

            Assert.Equal(300, model.Width);
            Assert.Equal(120, model.Height);
            Assert.Equal(Color.FromArgb(29, 28, 33).ToArgb(), model.BackColor.ToColor().ToArgb());
            Assert.Equal(2, model.Controls.Count);
            SerializeModel key = model.Controls[0];
            Assert.Equal(new Rectangle(5, 6, 40, 30), new Rectangle(key.Left, key.Top, key.Width, key.Height));
            Assert.Equal("q", key.Text);
            Assert.Equal("Q", key.Tag);
            Assert.Equal("Character", key.TypeName);
            // The Backspace entry has no Text element, and the reader must yield an empty string
            // for it rather than null.
            Assert.Equal(string.Empty, model.Controls[1].Text);
            Assert.Equal("Backspace", model.Controls[1].TypeName);
        }

        [Fact]
        public void FormExPropertiesRestoreTheImageAndColours()
        {
            Bitmap image = new Bitmap(7, 5);
            // One red pixel at (3, 2) in a 7 by 5 bitmap lets the test tell a real copy of the
            // image pixels from a blank image of the same size.
            image.SetPixel(3, 2, Color.Red);
            FormEx source = new FormEx();
            source.Image = image;
            source.BorderWidth = 4;
            source.HeaderColor = Color.FromArgb(1, 2, 3);
            source.ShowDialogBorder = true;

            FormEx target = new FormEx();
            target.SetProperties(source.GetProperties());

            Bitmap restored = (Bitmap)target.Image;
            Assert.Equal(new Size(7, 5), restored.Size);
            Assert.Equal(Color.Red.ToArgb(), restored.GetPixel(3, 2).ToArgb());
            Assert.Equal(4, target.BorderWidth);
            Assert.Equal(source.HeaderColor.ToArgb(), target.HeaderColor.ToArgb());
            Assert.True(target.ShowDialogBorder);

            // A null image on the source must reach the target as null, replacing the image
            // restored by the first SetProperties call.
            source.Image = null;
            target.SetProperties(source.GetProperties());
            Assert.Null(target.Image);
        }
    }
}
