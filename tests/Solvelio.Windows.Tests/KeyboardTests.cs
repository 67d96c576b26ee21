/*
 * Drives the on-screen Keyboard by raising mouse down and mouse up at the centre of key bounds,
 * then checks the text that reaches a target TextBox. Key finds a key by its type name or, for
 * character keys, by the first field of its semicolon-separated Tag. Press taps keys in order, so
 * each test reads as a key sequence. The tests cover Shift, CapsLock, editing keys, key repeat,
 * Pinyin word choice, layout switching and the KeyboardForm dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Solvelio.Windows.Controls;
using Solvelio.Windows.Drawing;
using Xunit;

namespace Solvelio.Windows.Tests
{
    public class KeyboardTests
    {
        /// <summary>
        /// First throws when nothing matches, so a missing key name fails the test at once. The Tag
        /// cast expects each Character key it reaches to carry a string Tag.
        /// </summary>
        private static ControlElement Key(Keyboard keyboard, string name)
        {
            // Character keys are found by their layout text, the other keys by their type name.
            return keyboard.Buttons.First(k => k.Name == name || (k.Name == "Character" && ((string)k.Tag).Split(';')[0] == name));
        }

        private static void Down(Keyboard keyboard, System.Drawing.Rectangle bounds)
        {
            System.Drawing.Point p = Ui.Centre(bounds);
            Ui.Raise(keyboard, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        private static void Up(Keyboard keyboard, System.Drawing.Rectangle bounds)
        {
            System.Drawing.Point p = Ui.Centre(bounds);
            Ui.Raise(keyboard, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0));
        }

        internal static void Press(Keyboard keyboard, params string[] keys)
        {
            foreach (string name in keys)
            {
                System.Drawing.Rectangle bounds = Key(keyboard, name).Bounds;
                Down(keyboard, bounds);
                Up(keyboard, bounds);
            }
        }

        private static Keyboard English(Control target)
        {
            // Loaded before it has a size, as a designer-built keyboard is.
            Keyboard keyboard = new Keyboard("en.xml");
            keyboard.Size = new System.Drawing.Size(800, 300);
            keyboard.TargetControl = target;
            return keyboard;
        }

        [Fact]
        public void EnglishLayoutTypesLettersWithShiftCapsLockAndEditingKeys()
        {
            TextBox box = new TextBox();
            Keyboard keyboard = English(box);

            Press(keyboard, "q", "Shift", "w", "e");
            // Shift applies to the next letter only, so w comes out upper case and e lower case.
            Assert.Equal("qWe", box.Text);
            Press(keyboard, "CapsLock", "q", "CapsLock", "Space", "a");
            Assert.Equal("qWeQ a", box.Text);
            // The caret starts at the end of "qWeQ a", position 6. Two Lefts move it to 4,
            // Backspace deletes the Q at index 3 and leaves the caret at 3, Right moves it to 4,
            // and Enter adds nothing to a single-line box.
            Press(keyboard, "Left", "Left", "Backspace", "Right", "Enter");
            Assert.Equal("qWe a", box.Text);
            Assert.Equal(4, box.SelectionStart);

            box.Multiline = true;
            Press(keyboard, "Enter");
            // In a multiline box Enter inserts CR LF at the caret, between the space and the a.
            Assert.Equal("qWe \r\na", box.Text);

            // Setting Handled on Character clicks stops the z from being typed. Backspace still
            // works and removes the CR LF pair in one step.
            keyboard.ButtonClick += (sender, e) => e.Handled = e.Command == "Character";
            Press(keyboard, "z", "Backspace");
            Assert.Equal("qWe a", box.Text);

            // A semicolon key keeps its label when Shift is released.
            string layout = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "semicolon_test.xml");
            System.IO.File.WriteAllText(layout, "<SerializeModel><Width>200</Width><Height>70</Height><Controls>"
                + "<SerializeModel><Left>4</Left><Top>4</Top><Width>60</Width><Height>60</Height><Text>;</Text><TypeName>Character</TypeName></SerializeModel>"
                + "<SerializeModel><Left>68</Left><Top>4</Top><Width>124</Width><Height>60</Height><Text>Shift</Text><TypeName>Shift</TypeName></SerializeModel>"
                + "</Controls></SerializeModel>");
            keyboard.LoadDesignFile(layout);
            // Two taps turn Shift on and then off, so the label is read after the unshifted layout
            // returns.
            Press(keyboard, "Shift", "Shift");
            Assert.Equal(";", keyboard.Buttons.First(k => k.Name == "Character").Text);
        }

        [Fact]
        public void HeldBackspaceRepeatsAndAHeldCommaStillTypesIt()
        {
            TextBox box = new TextBox { Text = "abcdefghij" };
            box.SelectionStart = box.Text.Length;
            Keyboard keyboard = English(box);

            // Each key is held for 900 ms while messages are pumped, which gives timer-driven
            // repeat a chance to fire.
            foreach (string name in new[] { "Backspace", "," })
            {
                System.Drawing.Rectangle bounds = Key(keyboard, name).Bounds;
                Down(keyboard, bounds);
                Ui.Pump(900, () => false);
                Up(keyboard, bounds);
            }
            Assert.EndsWith(",", box.Text);
            // The text starts at ten letters and ends with at least one comma, so a length under 9
            // means Backspace deleted at least three characters while held.
            Assert.True(box.Text.Length < 9, box.Text);
        }

        [Fact]
        public void ChinesePinyinShowsDictionaryWordsAndInsertsTheTappedOne()
        {
            TextBox box = new TextBox();
            Keyboard keyboard = new Keyboard { Size = new System.Drawing.Size(800, 300), TargetControl = box };
            keyboard.InputMethod = Keyboard.CHINESE_SIMPLIFIED;

            // Letters collect in RawInput rather than the box, and the first candidate for nih is
            // 你好.
            Press(keyboard, "n", "i", "h");
            Assert.Equal("nih", keyboard.RawInput);
            Assert.Equal("你好", keyboard.WordItems[0].Text);
            Press(keyboard, "Backspace");
            Assert.Equal("ni", keyboard.RawInput);
            Assert.Equal("", box.Text);
            Assert.Equal("你", keyboard.WordItems[0].Text);
            // A v after ni matches no dictionary word, so the word list stays empty until
            // Backspace removes the v.
            Press(keyboard, "v");
            Assert.Empty(keyboard.WordItems);
            Press(keyboard, "Backspace");

            // A mouse down on a word is enough to insert it and clear RawInput.
            Down(keyboard, keyboard.WordItems[0].Bounds);
            Assert.Equal("你", box.Text);
            Assert.Equal("", keyboard.RawInput);
        }

        [Fact]
        public void NumberModeAndInputMethodKeysSwitchLayouts()
        {
            Keyboard keyboard = English(new TextBox());
            Press(keyboard, "Number");
            Assert.Contains(keyboard.Buttons, k => k.Name == "Character" && k.Text == "5");
            Assert.DoesNotContain(keyboard.Buttons, k => k.Text == "q");
            // Pinyin's words strip is not reserved above the number keys.
            int top = keyboard.Buttons.Min(k => k.Bounds.Top);
            keyboard.InputMethod = Keyboard.CHINESE_SIMPLIFIED;
            keyboard.ChangeInputStyle(KeyboradIputModes.Number);
            Assert.Equal(top, keyboard.Buttons.Min(k => k.Bounds.Top));
            keyboard.InputMethod = Keyboard.ENGLISH;
            Press(keyboard, "Number");
            // Number toggles, so the second press brings back the letter keys.
            Press(keyboard, "Number");
            Assert.Contains(keyboard.Buttons, k => k.Text == "q");

            // Setting a TextBoxEx with the Number edit style as the target switches the keyboard
            // to number keys without any key press.
            keyboard.TargetControl = new TextBoxEx { EditStyle = TextBoxEditStyles.Number };
            Assert.DoesNotContain(keyboard.Buttons, k => k.Text == "q");

            keyboard.ChangeInputStyle(KeyboradIputModes.Char);
            keyboard.InputMethod = Keyboard.ENGLISH;
            // With EnableCHS off, Input Method moves from English to fa. The static flag is
            // restored in finally.
            Keyboard.EnableCHS = false;
            try
            {
                Press(keyboard, "Input Method");
                Assert.Equal("fa", keyboard.InputMethod);
            }
            finally
            {
                Keyboard.EnableCHS = true;
            }
        }

        [Fact]
        public void KeyboardFormClosesWithOkOnEnterAndHidesItsShowInstanceOnEsc()
        {
            KeyboardForm form = KeyboardForm.GetInstance();
            Exception failure = null;
            // The keys are pressed once the modal dialog is shown. On failure the form is closed,
            // so ShowDialog returns and the test can report the failure.
            form.Shown += (sender, e) =>
            {
                try
                {
                    Press(form.Keyboard, "o", "k", "Enter");
                }
                catch (Exception ex)
                {
                    failure = ex;
                    form.Close();
                }
            };
            DialogResult result = form.ShowDialog();
            Assert.Null(failure);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("ok", form.TargetControl.Text);

            KeyboardForm shown = KeyboardForm.GetShowInstance();
            int hidden = 0;
            shown.Hidden += (sender, e) => hidden++;
            shown.Show();
            // Esc hides the shown instance and raises Hidden exactly once.
            Press(shown.Keyboard, "Esc");
            Assert.False(shown.Visible);
            Assert.Equal(1, hidden);
        }
    }
}
