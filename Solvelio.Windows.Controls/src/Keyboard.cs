/*
 * An on-screen keyboard control that loads key layouts from XML design files, scales them to its
 * own size, paints them through an off-screen bitmap and turns taps into edits on a target
 * control. Mouse down picks a key, a candidate word or a page arrow and starts one shared static
 * timer; mouse up fires the click, which OnButtonClick turns into typed text, backspace, shift or
 * caps toggles, or input-method and mode switches. Changing the method or the char/number mode
 * resets state, reloads the layout named by method and mode, rebuilds the button list and its
 * default bounds, and rescales. For simplified Chinese, typed letters collect in RawInput, are
 * looked up in the current dictionary trie, and the results are laid out page by page in a strip
 * above the keys. Parsed layouts are cached statically by file name and shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Solvelio.Windows.Controls;
using Solvelio.Windows.Drawing;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Solvelio.Design.Serialization;
using Solvelio.IME;
using System.Drawing.Drawing2D;
using Solvelio.Windows.Controls.Properties;
using System.Runtime.CompilerServices;
using Timer = System.Windows.Forms.Timer;
using TextBox = System.Windows.Forms.TextBox;
using Keys = System.Windows.Forms.Keys;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// Draws all of its keys itself from ControlElement objects rather than child controls, so hit
    /// testing, pressed state and painting are all handled in this class.
    /// </summary>
    public class Keyboard : Control
    {
        #region 事件

        /// <summary>
        /// Backing delegate for SizeChangedEx; OnResize invokes it after every resize, including
        /// zero-size ones that skip relayout.
        /// </summary>
        private EventHandler sizeChangedEx;

        public event EventHandler SizeChangedEx
        {
            // Synchronized on an instance accessor locks on the keyboard object, so concurrent add
            // and remove calls on one keyboard are serialized.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                // Delegate.Combine returns a new delegate; when the field is still null it simply
                // returns the added handler.
                sizeChangedEx = (EventHandler)Delegate.Combine(sizeChangedEx, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                sizeChangedEx = (EventHandler)Delegate.Remove(sizeChangedEx, value);
            }
        }


        #endregion

        #region 与系统输入框绑定的操作属性

        /// <summary>
        /// 键盘最大宽度，为主屏幕宽度
        /// </summary>
        private static Int32 MAX_KEYBOARD_WIDTH
        {
            get
            {
                // Read on every call, so ResizeLayout picks up a change of primary screen
                // resolution on the next resize.
                return Screen.PrimaryScreen.Bounds.Width;
            }
        }

        #endregion

        #region 公共属性

        /// <summary>
        /// Index-aligned with _defaultBoundses: Scale takes element i's unscaled bounds from entry
        /// i, so assigning a different collection through the setter without reloading a layout
        /// breaks that pairing.
        /// </summary>
        private ControlElementCollection _buttons = new ControlElementCollection();

        /// <summary>
        /// 获取键盘的所有按钮
        /// </summary>
        public ControlElementCollection Buttons
        {
            get
            {
                return _buttons;
            }
            set
            {
                _buttons = value;
            }
        }

        /// <summary>
        /// Candidates currently on screen; GenerateWordsArea refills it for the current page, and
        /// UpperCharactors and RaiseRawInputChanged empty it.
        /// </summary>
        private ControlElementCollection _wordItems = new ControlElementCollection();

        /// <summary>
        /// 备选词
        /// </summary>
        public ControlElementCollection WordItems
        {
            get
            {
                return _wordItems;
            }
            set
            {
                _wordItems = value;
            }
        }

        /// <summary>
        /// 备选字的字体
        /// </summary>
        public Font WordsFont
        {
            get
            {
                return _wordsFont;
            }
            set
            {
                _wordsFont = value;
            }
        }

        #region 新键盘属性

        /// <summary>
        /// Static and shared by every keyboard. Its order is the cycle order used by
        /// ChangeToNextInputMethod, and its first entry is the method chosen by the parameterless
        /// LoadDesign.
        /// </summary>
        private static List<String> _inputMethods = new List<String>();

        /// <summary>
        /// 获取或设置键盘可支持的输入方式
        /// </summary>
        public static List<String> InputMethods
        {
            get
            {
                return _inputMethods;
            }
            set
            {
                _inputMethods = value;
            }
        }

        /// <summary>
        /// Clears and refills the existing list instead of swapping the object, so references
        /// obtained from InputMethods stay current; the defaults added by the static constructor
        /// are dropped.
        /// </summary>
        public static void SetInputMethods(String[] methods)
        {
            InputMethods.Clear();
            InputMethods.AddRange(methods);
        }

        /// <summary>
        /// Static. While false, the InputMethod setter refuses zh-chs, ChangeToNextInputMethod
        /// skips it, and LoadDesignFile disables and blanks the zh-chs key of each loaded layout.
        /// </summary>
        private static Boolean _enableCHS = true;
        /// <summary>
        /// 获取或设置键盘支持简体中文输入
        /// </summary>
        public static Boolean EnableCHS
        {
            get
            {
                return _enableCHS;
            }
            set
            {
                // Changing the flag triggers no relayout; it only takes effect at the next method
                // change or layout load.
                if (_enableCHS == value)
                {
                    return;
                }

                _enableCHS = value;
            }
        }


        public Rectangle WorkingArea
        {
            get
            {
                // Left, top and width come from the scaled words strip; the height is the
                // control's full height.
                return new Rectangle(_wordsArea.Left, _wordsArea.Top, _wordsArea.Width, this.Height);
            }
        }

        /// <summary>
        /// When true, Scale resizes the control to the height the layout needs at the current
        /// width; when false, a control that is too flat keeps its height and the keys are scaled
        /// down by height and centred.
        /// </summary>
        private Boolean _autoHeight = false;
        /// <summary>
        /// 高度自动溢出
        /// </summary>
        public Boolean AutoHeight
        {
            get
            {
                return _autoHeight;
            }
            set
            {
                _autoHeight = value;
            }
        }

        public DictProvider DictProvider
        {
            get
            {
                // Fetched from the provider's GetInstance on every read; the keyboard keeps no
                // reference of its own.
                return DictProvider.GetInstance();
            }
        }

        public String InputMethod
        {
            get
            {
                return _inputMethod;
            }
            set
            {
                // Lower-cased so the value matches ENGLISH, CHINESE_SIMPLIFIED, the dictionary
                // keys and layout file names; a null value throws here.
                String newMethod = value.ToLower();
                //是否相同
                if (this._inputMethod == newMethod)
                {
                    return;
                }

                // Refused silently, so _inputMethod keeps its previous value and no layout is
                // loaded.
                if (!EnableCHS && newMethod == CHINESE_SIMPLIFIED)
                {
                    return;
                }

                // "number" is a mode, not a language: it keeps _inputMethod and reloads that
                // method's number layout. From "en", setting "number" loads en_number.xml; setting
                // any other method switches back to character mode.
                if (newMethod != "number")
                {
                    _iputMode = KeyboradIputModes.Char;
                    String oldMethod = _inputMethod;
                    _inputMethod = newMethod;
                    // Name painted on the space key; it is null for names CultureInfo does not
                    // accept.
                    _inputMethodName = GetCultureDisplayName(_inputMethod);
                    // Raised only after the fields are updated, because the layout reload inside
                    // reads _inputMethod and _iputMode.
                    RaiseInputMethodChanged(oldMethod, _inputMethod);
                }
                else
                {
                    _iputMode = KeyboradIputModes.Number;
                    RaiseInputMethodChanged(_inputMethod, _inputMethod);
                }
            }
        }

        private Boolean _capslock;

        /// <summary>
        /// RaiseCapsLockChanged runs only when the value actually changes.
        /// </summary>
        public Boolean Capslock
        {
            get
            {
                return _capslock;
            }
            set
            {
                if (_capslock == value)
                {
                    return;
                }
                this._capslock = value;
                RaiseCapsLockChanged();
            }
        }

        private Boolean _shift;

        public Boolean Shift
        {
            get
            {
                return _shift;
            }
            set
            {
                if (_shift == value)
                {
                    return;
                }
                this._shift = value;
                RaiseShiftChanged();
            }
        }



        public Int32 WordsCurrentPage
        {
            get
            {
                return _wordsCurrentPage;
            }
            // Regenerates the strip from the word after the previous page's last one. OnMouseDown
            // moves it one page at a time, so the range for page n−1 exists when page n is built.
            set
            {
                if (_wordsCurrentPage == value)
                {
                    return;
                }
                this._wordsCurrentPage = value;
                this.GenerateWordsArea();
            }
        }


        /// <summary>
        /// One range per page visited, indexed by page number. GenerateWordsArea reads page n−1's
        /// EndIndex to find where page n starts and records page n's range; it is cleared whenever
        /// the candidate list changes.
        /// </summary>
        private List<PageRange> _pageRanges = new List<PageRange>();

        private Control _targetControl;

        /// <summary>
        /// 获取或设置键盘操作控件
        /// </summary>
        public Control TargetControl
        {
            get
            {
                return _targetControl;
            }
            set
            {
                //1 是否相同
                if (value == _targetControl)
                {
                    return;
                }

                //需要考虑TextBoxEx的情况

                if (value != null)
                {
                    // A TextBoxEx wrapper is handled through its inner TextBox so the TextBox
                    // branches of the edit methods apply; the wrapper's EditStyle picks the
                    // keyboard mode.
                    TextBoxEx textBoxEx = null;
                    //如果是TextBoxEx，则选择Text返回TextBox
                    if (value is TextBoxEx)
                    {
                        textBoxEx = ((TextBoxEx)value);
                        value = textBoxEx._textBox;
                    }//否则查看Parent节点，如果是TextBoxEx，则获取
                    else if (value.Parent is TextBoxEx)
                    {
                        textBoxEx = value.Parent as TextBoxEx;
                    }

                    // The mode switch reloads the layout before the new target is stored; only the
                    // Number edit style selects number mode, every other style selects character
                    // mode.
                    if (textBoxEx != null)
                    {
                        TextBoxEditStyles style = textBoxEx.EditStyle;
                        switch (style)
                        {
                            case TextBoxEditStyles.Number:
                                ChangeInputStyle(KeyboradIputModes.Number);
                                break;
                            default:
                                ChangeInputStyle(KeyboradIputModes.Char);
                                break;
                        }
                    }
                }


                _targetControl = value;
            }
        }

        /// <summary>
        /// Design pixels, before scaling: the inset of the words strip inside the control, also
        /// added as a gap between the strip and the first row of keys.
        /// </summary>
        private int _wordsAreaPadding = 4;

        private int _maxWordCount = 10;

        private int _wordItemPadding = 4;

        /// <summary>
        /// Candidate elements narrower than this, after measuring plus padding on both sides, are
        /// widened to it.
        /// </summary>
        private int _wordItemMinWidth = 52;

        /// <summary>
        /// Width of both the "&gt;" and "&lt;" page buttons at the right end of the strip.
        /// </summary>
        private int _wordsNextPriorItemWidth = 52;




        /// <summary>
        /// Letters typed while the words strip is active; any change clears the candidates and
        /// looks them up again through RaiseRawInputChanged.
        /// </summary>
        public String RawInput
        {
            get
            {
                return _rawInput;
            }
            set
            {
                if (_rawInput == value)
                {
                    return;
                }
                this._rawInput = value;
                RaiseRawInputChanged();
            }
        }

        /// <summary>
        /// Chosen in RaiseInputMethodChanged from the provider's dictionaries; when null,
        /// RaiseRawInputChanged produces no candidates.
        /// </summary>
        private DictTrie _currentDict;

        public DictTrie CurrentDict
        {
            get
            {
                return _currentDict;
            }
            set
            {
                _currentDict = value;
            }
        }

        public Color WordsForeColor
        {
            get
            {
                return _wordsForeColor;
            }
            set
            {
                _wordsForeColor = value;
            }
        }

        /// <summary>
        /// Single-character keys other than the mode, shift and caps keys, in reverse layout order;
        /// shift and caps lock change their case, and ChangeCharactors replaces their text by
        /// position.
        /// </summary>
        private List<ControlElement> _charKeys = new List<ControlElement>();
        private String _charContent = String.Empty;

        /// <summary>
        /// Space-separated tokens in the form ChangeCharactors expects, one per character key; the
        /// °C token puts two characters on one key.
        /// </summary>
        private String _signContent = "1 2 3 4 5 6 7 8 9 0 : ; ( ) $ [ ] \" _ ' , °C ! + - * %";


        #endregion

        #endregion

        #region 事件

        /// <summary>
        /// "kk" gets a fixed name without a CultureInfo lookup; any other name returns the
        /// culture's NativeName, and any exception from the lookup yields null.
        /// </summary>
        public static string GetCultureDisplayName(string cultureName)
        {
            if (cultureName == "kk")
            {
                return "Қазақша";
            }
            try
            {
                var culture = new CultureInfo(cultureName);
                return culture.NativeName;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 键盘点击
        /// </summary>
        public event KeyboardButtonClickEventHandler ButtonClick
        {
            add
            {
                // Handlers are kept in the control's Events list under the eventButtonClick key,
                // not in a field of their own.
                this.Events.AddHandler(eventButtonClick, value);
            }
            remove
            {
                this.Events.RemoveHandler(eventButtonClick, value);
            }
        }

        internal KeyboardButtonClickEventHandler ButtonClickHandler
        {
            // The combined handler for the key, or null when nobody subscribed.
            get { return (KeyboardButtonClickEventHandler)this.Events[eventButtonClick]; }
        }

        #endregion

        #region 私有变量

        /// <summary>
        /// Starts empty, so the first InputMethod assignment is never equal to it and always loads
        /// a layout.
        /// </summary>
        private string _inputMethod = String.Empty;
        private Rectangle _wordsArea = Rectangle.Empty;
        private Font _wordsFont = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular);
        private Color _wordsForeColor = System.Drawing.Color.White;

        /// <summary>
        /// 呈现的键
        /// </summary>
        private String _rawInput = String.Empty;
        /// <summary>
        /// Design-pixel width of the raw input element at the left end of the strip.
        /// </summary>
        private int _rawInputElementWidth = 120;

        /// <summary>
        /// Unscaled bounds of each button, already shifted below the words strip; every scale
        /// starts again from these, so repeated resizes do not add up rounding errors.
        /// </summary>
        private List<System.Drawing.Rectangle> _defaultBoundses = new List<System.Drawing.Rectangle>();

        /// <summary>
        /// Painted on the space key; replaced by the culture's native name when the method changes.
        /// </summary>
        private String _inputMethodName = "English";

        private KeyboradIputModes _iputMode;

        /// <summary>
        /// Full candidate list from the last lookup or long press; pages take consecutive slices of
        /// it.
        /// </summary>
        private string[] _words;

        /// <summary>
        /// Size of the loaded layout without the words strip; ResizeLayout starts from it and grows
        /// the control to at least its height.
        /// </summary>
        private Size currentKeyboardSize;

        private bool resizing;

        /// <summary>
        /// Per-instance key for the Events list, so each keyboard keeps its own ButtonClick
        /// handlers.
        /// </summary>
        private object eventButtonClick = new object();
        #endregion

        #region 构造

        /// <summary>
        /// Loads no layout; ResizeLayout does nothing until LoadDesign or LoadDesignFile has set
        /// the default size.
        /// </summary>
        public Keyboard()
        {
        }

        public Keyboard(String fileName)
        {
            // The name is taken relative to layout/keyboard under the application's startup
            // folder.
            LoadDesign(fileName);
        }

        static Keyboard()
        {
            // One timer for all keyboards, ticking every 50 ms, enabled only between mouse down
            // and mouse up.
            tmrTime = new Timer();
            tmrTime.Interval = 50;
            tmrTime.Enabled = false;
            tmrTime.Tick += new EventHandler(tmrTime_Tick);
            //输入法
            Keyboard.InputMethods.Add(ENGLISH);
            Keyboard.InputMethods.Add(CHINESE_SIMPLIFIED);
            Keyboard.InputMethods.Add("fa");
            Keyboard.InputMethods.Add("el");
            Keyboard.InputMethods.Add("pt");
        }

        /// <summary>
        /// Long-press handler. Only Backspace and keys whose tag lists alternates react. The
        /// counter goes up on the first eight ticks, so the ninth tick, about 450 ms after mouse
        /// down, is the first to act; for Backspace the counter then stays at 8, so every later
        /// tick deletes again, every 50 ms, until release.
        /// </summary>
        private static void tmrTime_Tick(object sender, EventArgs e)
        {
            if (holdedKeyboard == null || holdedKeyboard._mouseDownedButton == null)
            {
                return;
            }
            // LoadDesignFile builds each key's Tag as the key text and the layout tag joined by a
            // semicolon.
            String tagStr = holdedKeyboard._mouseDownedButton.Tag as String;

            // A key whose Tag holds a comma carries alternates. The Tag is built as "Text;Tag", so
            // the part after the first semicolon is the comma-separated list of alternates; the
            // comma key's own text does not count.
            Boolean foldModel = tagStr != null && tagStr.Split(';')[1].Contains(",");
            // Other keys do nothing on hold; the timer keeps ticking until mouse up stops it.
            if (holdedKeyboard._mouseDownedButton.Name != "Backspace" && !foldModel)
            {
                return;
            }

            if (clickHolded != 8)
            {
                clickHolded += 1;
                return;
            }
            if (foldModel)
            {
                // Alternates become candidates in the words strip, from which the user picks one.
                holdedKeyboard.ShowTagWordItem(tagStr.Split(';')[1]);
                // The synthetic mouse up clears the pressed key and stops the timer, so the real
                // release later finds no pressed key and types nothing; a click fires here only if
                // the key's bounds contain point (0,0).
                holdedKeyboard.OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 0, 0, 0));
            }
            else
            {
                // Repeated on each further tick, because the counter is no longer increased.
                holdedKeyboard.RaiseButtonClick(holdedKeyboard._mouseDownedButton);
            }
        }

        private void ShowTagWordItem(String tag)
        {
            // Upper case when exactly one of caps lock and shift is on, the same rule
            // UpperCharactors uses.
            Boolean upperCase = (_capslock && !_shift) || (!_capslock && _shift);

            if (upperCase)
            {
                tag = tag.ToUpper();
            }
            var words = tag.Split(',');
            // Cleared through the field, not the property, so the setter's dictionary lookup does
            // not run before the alternates are passed in.
            _rawInput = String.Empty;
            RaiseRawInputChanged(words);
        }

        #region 按钮按下识别长按

        /// <summary>
        /// Static, so only one keyboard at a time is tracked as held.
        /// </summary>
        private static Keyboard holdedKeyboard = null;
        private static Int32 clickHolded = 0;
        private static Timer tmrTime;
        /// <summary>
        /// Does not reset the counter; StopTimer resets it at mouse up, so each press starts from
        /// zero.
        /// </summary>
        private static void StartTimer(Keyboard keyboard)
        {
            holdedKeyboard = keyboard;
            tmrTime.Enabled = true;
        }

        private static void StopTimer()
        {
            holdedKeyboard = null;
            tmrTime.Enabled = false;
            clickHolded = 0;
        }

        #endregion

        #region 布局

        public const String ENGLISH = "en";
        public const String CHINESE_SIMPLIFIED = "zh-chs";

        /// <summary>
        /// Bounds of the lower-case ASCII letters that OnButtonClick collects into RawInput while
        /// the words strip is active.
        /// </summary>
        private static readonly char A = 'a';
        private static readonly char Z = 'z';

        public void Reset()
        {
            // Going through the property raises RaiseRawInputChanged, which also empties the
            // candidates.
            this.RawInput = String.Empty;
        }

        public static string GetCurrentDirectory()
        {
            return System.Windows.Forms.Application.StartupPath;
        }

        public void LoadDesign()
        {

            // Setting InputMethod reloads the layout through RaiseInputMethodChanged, unless the
            // chosen method is already current.
            String method = "en";
            if (InputMethods.Count != 0)
            {
                method = InputMethods[0];
            }
            InputMethod = method;
        }

        public void LoadDesign(String layoutFileName)
        {
            // Forward slashes are accepted as separators by the Windows file APIs.
            LoadDesignFile(GetCurrentDirectory() + "/layout/keyboard/" + layoutFileName);
        }

        /// <summary>
        /// Static cache keyed by the lower-cased file name without extension, so a file such as
        /// EN_Number.xml is parsed once per process under "en_number" and shared by every keyboard.
        /// </summary>
        private static readonly Dictionary<String, SerializeModel> _layouts = new Dictionary<String, SerializeModel>();
        protected ControlElement numericDotButton = null;
        public void LoadDesignFile(String fileName)
        {
            SerializeModel serializeModel = null;
            // Reassigned below only when a "." key is found while in number mode.
            numericDotButton = null;
            String key = null;

            if (File.Exists(fileName))
            {
                FileInfo info = new FileInfo(fileName);
                key = info.Name;
                //Key name                     
                key = key.Substring(0, key.Length - info.Extension.Length).ToLower();
            }
            else
            {
                // A missing file falls back to the English layout for the current mode; the
                // fallback key is also the cache key.
                if (_iputMode == KeyboradIputModes.Char)
                {
                    key = "en";
                }
                else
                {
                    key = "en_number";
                }
                fileName = GetCurrentDirectory() + "/layout/keyboard/" + key + ".xml";
            }

            if (_layouts.ContainsKey(key))
            {
                serializeModel = _layouts[key];
            }
            else
            {
                using (Stream stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    serializeModel = SerializeModel.Deserialize(stream);
                }
                _layouts.Add(key, serializeModel);
            }

            // The words strip is 32 px high only for simplified Chinese outside number mode. The
            // layout's keys are shifted down by this height plus the padding.
            int wordAreaHeight = GetWordsAreaHeight();

            // Strip in design coordinates, inset by the padding on the left, top and right. For an
            // 800 px wide layout in Chinese mode it is (4, 4, 792, 32); otherwise its height is 0.
            _wordsArea = new Rectangle(_wordsAreaPadding, _wordsAreaPadding, serializeModel.Width - 2 * _wordsAreaPadding, wordAreaHeight);
            currentKeyboardSize = new Size(serializeModel.Width, serializeModel.Height);
            // Assigning only on a difference avoids a BackColor change and repaint when the colour
            // is already right.
            if (this.BackColor != serializeModel.BackColor.ToColor())
            {
                this.BackColor = serializeModel.BackColor.ToColor();
            }
            _rawInputElement = new ControlElement();
            _rawInputElement.Bounds = new System.Drawing.Rectangle(_wordsArea.Left, _wordsArea.Top, _rawInputElementWidth, _wordsArea.Height);
            _rawInputElement.BackColor = this.BackColor;
            _rawInputElement.ForeColor = _wordsForeColor;
            _rawInputElement.Font = _wordsFont;
            _rawInputElement.StringFormat = new StringFormat();
            _rawInputElement.StringFormat.LineAlignment = StringAlignment.Center;
            _rawInputElement.StringFormat.Alignment = StringAlignment.Near;

            _wordsNextElement = new ControlElement();
            // ">" sits at the strip's right end and "<" directly to its left, overlapping by one
            // pixel. With the strip ending at 796: ">" spans 744–796 and "<" spans 693–745.
            _wordsNextElement.Bounds = new Rectangle(_wordsArea.Right - _wordsNextPriorItemWidth, _wordsArea.Top, _wordsNextPriorItemWidth, _wordsArea.Height);
            _wordsNextElement.BackColor = this.BackColor;
            _wordsNextElement.ForeColor = _wordsForeColor;
            _wordsNextElement.Font = _wordsFont;
            _wordsNextElement.Text = ">";

            _wordsPriorElement = new ControlElement();
            _wordsPriorElement.Bounds = new Rectangle(_wordsNextElement.Bounds.Left - _wordsNextPriorItemWidth + 1, _wordsArea.Top, _wordsNextPriorItemWidth, _wordsArea.Height);
            _wordsPriorElement.BackColor = this.BackColor;
            _wordsPriorElement.ForeColor = _wordsForeColor;
            _wordsPriorElement.Font = _wordsFont;
            _wordsPriorElement.Text = "<";

            // All three lists are rebuilt below, so elements of the previous layout are dropped.
            this.Buttons.Clear();
            _defaultBoundses.Clear();
            _charKeys.Clear();

            List<Char> keyChars = new List<Char>();

            // Single-character keys get 18 pt regular; longer labels get 18 / 2 = 9 pt bold. Scale
            // later enlarges the fonts of wide keys.
            Int32 prefFontSize = 18;

            String fontName = "Arial";
            if (InputMethod == "kk")
            {
                fontName = "Tahoma";
            }
            foreach (SerializeModel model in serializeModel.Controls)
            {
                ControlElement control = new ControlElement();
                // Keys move down by the strip height plus padding: 36 px in Chinese mode, 4 px
                // otherwise.
                control.Bounds = new Rectangle(model.Left, model.Top + wordAreaHeight + _wordsAreaPadding, model.Width, model.Height);
                // Every key gets these fixed colours, whatever colours the layout file holds.
                control.BackColor = Color.FromArgb(0x1D, 0x1C, 0x21);
                control.ForeColor = Color.FromArgb(0xff, 0xFF, 0xFF);
                control.Text = model.Text;
                // Keeps the key's original text in front of the semicolon: UpperCharactors
                // restores lower case from it and tmrTime_Tick reads the alternates after it.
                control.Tag = model.Text + ";" + model.Tag;
                control.Name = model.TypeName;
                if (control.Text.Length == 1)
                {
                    control.Font = new Font(fontName, prefFontSize, FontStyle.Regular);
                }
                else
                {
                    control.Font = new Font(fontName, prefFontSize / 2, FontStyle.Bold);
                }
                // Remembered so RaiseInputMethodChanged can show the current culture's decimal
                // separator on it.
                if (_iputMode == KeyboradIputModes.Number && control.Text == ".")
                {
                    numericDotButton = control;
                }
                // Mode keys are kept by type name so their selected and enabled states can be set
                // on each method change.
                switch (model.TypeName.ToLowerInvariant())
                {
                    case "number":
                        _numberIME = control;
                        break;
                    case CHINESE_SIMPLIFIED:
                        _chineseIME = control;
                        if (!EnableCHS)
                        {
                            // The zh-chs key stays in Buttons but is disabled and blank, so it is
                            // neither drawn with text nor toggled by Shift logic.
                            _chineseIME.Enabled = false;
                            _chineseIME.Text = String.Empty;
                        }
                        break;
                    case ENGLISH:
                        _englishIME = control;
                        break;
                    case "shift":
                        _shiftElement = control;
                        break;
                    case "capslock":
                        _capsLockElement = control;
                        break;
                    default:
                        // Only single-character keys of other types take part in case changes and
                        // ChangeCharactors.
                        if (control.Text.Length == 1)
                        {
                            char c = control.Text[0];
                            this._charKeys.Add(control);
                            keyChars.Add(c);
                        }
                        break;
                }

                // Every element, mode keys included, is added together with its design bounds so
                // both lists keep the same index.
                this.Buttons.Add(control);
                _defaultBoundses.Add(control.Bounds);
            }
            // Both lists are reversed so that _charKeys and keyChars stay index-aligned, which
            // ChangeCharactors relies on.
            _charKeys.Reverse();
            keyChars.Reverse();

            foreach (char c in keyChars)
            {
                // _charContent is never cleared, so every layout load appends the current
                // characters to whatever was there before.
                _charContent += c + " ";
            }

            // Reference size for scaling, including the strip and its gap: an 800×300 layout in
            // Chinese mode gives 800×336.
            _defaultSize = new Size(serializeModel.Width, serializeModel.Height + wordAreaHeight + _wordsAreaPadding);
            _defaultWordAreaBounds = _wordsArea;
            _defaultWordsNextBounds = _wordsNextElement.Bounds;
            _defaultWordsPriorBounds = _wordsPriorElement.Bounds;
            _defaultRawInputBounds = _rawInputElement.Bounds;
            // Applies the control's current size to the freshly built layout.
            ResizeLayout();
        }
        /// <summary>
        /// ControlElementComparer 的默认比较程序
        /// </summary>
        public static int ControlElementComparison(ControlElement c1, ControlElement c2)
        {
            if (c1.Bounds.Top > c2.Bounds.Top)
            {
                return 1;
            }
            if (c1.Bounds.Top == c2.Bounds.Top)
            {
                if (c1.Bounds.Left > c2.Bounds.Left)
                {
                    return 1;
                }
                if (c1.Bounds.Left == c2.Bounds.Left)
                {
                    return 0;
                }
                return -1;
            }
            return -1;
        }

        #endregion

        #region 输入法备选元素盒子

        private Int32 _wordsCurrentPage = 0;

        /// <summary>
        /// 更改键盘输入法时可用此属性获取相应输入法所展现的联想字  
        /// </summary>
        private LemmaValueCollection<double, string> _lemmas = new LemmaValueCollection<double, string>();

        /// <summary>
        /// Reads InputMethod and _iputMode, so it must run after both are set;
        /// RaiseInputMethodChanged sets them before reloading the layout.
        /// </summary>
        private int GetWordsAreaHeight()
        {
            //输入法
            if (EnableCHS && InputMethod == CHINESE_SIMPLIFIED && _iputMode != KeyboradIputModes.Number)
            {
                return 32;
            }
            return 0;
        }

        #endregion      

        #region 自适应 Resize

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // A zero-size control, such as one on a minimized form, keeps its old layout, but
            // SizeChangedEx is still raised.
            if (Width != 0 && Height != 0)
            {
                ResizeLayout();
                Invalidate();
            }
            if (sizeChangedEx != null)
            {
                sizeChangedEx(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Captured at each load as the unscaled reference for the strip parts; Scale always starts
        /// from these.
        /// </summary>
        private Rectangle _defaultWordAreaBounds = Rectangle.Empty;
        private Rectangle _defaultWordsNextBounds = Rectangle.Empty;
        private Rectangle _defaultWordsPriorBounds = Rectangle.Empty;
        private Rectangle _defaultRawInputBounds = Rectangle.Empty;

        /// <summary>
        /// True only for simplified Chinese in character mode; decides whether letters go to
        /// RawInput or straight to the target.
        /// </summary>
        private Boolean _enableWordsArea = false;
        private ControlElement _numberIME = null;
        private ControlElement _englishIME = null;
        private ControlElement _chineseIME = null;

        private ControlElement _rawInputElement;
        private ControlElement _wordsNextElement;
        private ControlElement _wordsPriorElement;
        private ControlElement _shiftElement;
        private ControlElement _capsLockElement;

        /// <summary>
        /// 原始大小
        /// </summary>
        private Size _defaultSize = Size.Empty;
        /// <summary>
        /// 最后一次呈现的宽度
        /// </summary>
        private int _lastWidth = 0;
        /// <summary>
        /// 重置控件容器的大小
        /// </summary>
        private void ResizeLayout()
        {
            // Setting Height below raises OnResize again, which calls back into this method while
            // layout is suspended.
            this.SuspendLayout();

            resizing = true;
            {
                // Nothing is laid out until a design has been loaded.
                if (_defaultSize.Width == 0 || _defaultSize.Height == 0)
                {
                    resizing = false;
                    this.ResumeLayout(false);
                    return;
                }

                // Both start at the layout's design size without the strip; the control's own
                // height never replaces height here.
                Int32 width = currentKeyboardSize.Width;
                Int32 height = currentKeyboardSize.Height;

                Int32 paddingLeft = 0;

                // Wider than the screen: keys span the screen width and are centred. A 2000 px
                // control on a 1920 px screen gets width 1920 and a left padding of 40.
                if (Width > MAX_KEYBOARD_WIDTH)
                {
                    width = MAX_KEYBOARD_WIDTH;
                    paddingLeft = (this.Width - width) / 2;
                }
                else if (Width > width)
                {
                    //设置宽度
                    width = Width;
                    // Width equals the control width in this branch, so the padding is 0 and the
                    // keys stretch across. A control narrower than the layout keeps the design
                    // width.
                    paddingLeft = (this.Width - width) / 2;
                }

                // Grows the control to at least the layout's design height; this re-enters
                // OnResize.
                if (Height < height)
                {
                    this.Height = height;
                }
                this.Scale(width, height, paddingLeft);
            }
            resizing = false;

            this.ResumeLayout(false);
        }

        /// <summary>
        /// 缩放
        /// </summary>
        /// <param name="currentWidth"></param>
        /// <param name="currentHeight"></param>
        private void Scale(int currentWidth, int currentHeight, Int32 paddingLeft)
        {
            // Guards the divisions below.
            if (currentWidth == 0 || currentHeight == 0)
            {
                return;
            }

            //1 根据当前宽计算高度
            decimal deFactor = currentHeight * 1.00m / currentWidth;
            decimal deDefFactor = _defaultSize.Height * 1.00m / _defaultSize.Width;
            // True when the target is flatter than the default layout, so height limits the scale.
            // Default 800×336, target 1000×300: 0.3 against 0.42, so height limits.
            bool heightIsScale = deFactor < deDefFactor;//判断正自适应的是高还是宽,true代表高

            // Width-based factor: 1000 / 800 = 1.25, which makes scaleOriHeight 336 × 1.25 = 420.
            decimal scaleFactor = currentWidth * 1.00m / _defaultSize.Width;
            Int32 scaleOriHeight = Convert.ToInt32(_defaultSize.Height * scaleFactor);
            // Height-limited: factor 300 / 336 ≈ 0.893, the layout becomes about 714 px wide and
            // is centred with (Width − 714) / 2 on the left.
            if (heightIsScale && !AutoHeight)
            {
                scaleFactor = currentHeight * 1.00m / _defaultSize.Height;
                // 设置键盘位置
                paddingLeft = (this.Width - Convert.ToInt32(_defaultSize.Width * scaleFactor)) / 2;
            }
            else if (AutoHeight)
            {
                // Lets the control grow or shrink to the width-scaled height, which re-enters
                // OnResize.
                this.Height = scaleOriHeight;
            }

            for (int i = 0; i < this.Buttons.Count; i++)
            {
                ControlElement element = this.Buttons[i];

                // Always scaled from the design bounds, not the current ones, so repeated resizes
                // do not compound.
                element.Bounds = this.ScaleBounds(_defaultBoundses[i], scaleFactor, paddingLeft);

                // Keys wider than 80 px after scaling get 32 pt for one character or 18 pt
                // otherwise; the old font is disposed once replaced. Narrower keys keep whatever
                // font they have.
                if (element.Bounds.Width > 80)
                {
                    Int32 fontSize = 18;
                    if (element.Text.Length == 1)
                    {
                        fontSize = 32;
                    }
                    Font font = element.Font;
                    element.Font = new Font(font.Name, fontSize, font.Style);
                    font.Dispose();
                }
            }

            // The strip and its three parts use the same factor and padding as the keys, so they
            // stay aligned above them.
            this._wordsArea = ScaleBounds(_defaultWordAreaBounds, scaleFactor, paddingLeft);

            this._rawInputElement.Bounds = ScaleBounds(_defaultRawInputBounds, scaleFactor, paddingLeft);
            this._wordsNextElement.Bounds = ScaleBounds(_defaultWordsNextBounds, scaleFactor, paddingLeft);
            this._wordsPriorElement.Bounds = ScaleBounds(_defaultWordsPriorBounds, scaleFactor, paddingLeft);

            // The back buffer is recreated at the control's size after each scale, so that
            // painting matches the new bounds; a control not sized yet gets a 1 px buffer.
            if (_gxBitmap != null)
                _gxBitmap.Dispose();
            if (_gxGraphics != null)
                _gxGraphics.Dispose();
            _gxBitmap = new Bitmap(Math.Max(this.Width, 1), Math.Max(this.Height, 1));
            _gxGraphics = Graphics.FromImage(_gxBitmap);

        }

        private void ScaleOld(int currentWidth, int currentHeight, Int32 paddingLeft)
        {
            if (currentWidth == 0 || currentHeight == 0)
            {
                return;
            }

            //1 根据当前宽计算高度
            decimal deFactor = currentHeight * 1.00m / currentWidth;
            decimal deDefFactor = _defaultSize.Height * 1.00m / _defaultSize.Width;
            bool heightIsScale = deFactor < deDefFactor;

            decimal scaleFactor = currentWidth * 1.00m / _defaultSize.Width;
            Int32 scaleOriHeight = Convert.ToInt32(_defaultSize.Height * scaleFactor);
            if (heightIsScale && !AutoHeight)
            {
                scaleFactor = currentHeight * 1.00m / _defaultSize.Height;
                // 设置键盘位置
                paddingLeft = (this.Width - Convert.ToInt32(_defaultSize.Width * scaleFactor)) / 2;
            }
            else if (AutoHeight)
            {
                this.Height = scaleOriHeight;
            }

            for (int i = 0; i < this.Buttons.Count; i++)
            {
                ControlElement element = this.Buttons[i];
                element.Bounds = this.ScaleBounds(_defaultBoundses[i], scaleFactor, paddingLeft);
            }

            this._wordsArea = ScaleBounds(_defaultWordAreaBounds, scaleFactor, paddingLeft);

            this._rawInputElement.Bounds = ScaleBounds(_defaultRawInputBounds, scaleFactor, paddingLeft);
            this._wordsNextElement.Bounds = ScaleBounds(_defaultWordsNextBounds, scaleFactor, paddingLeft);
            this._wordsPriorElement.Bounds = ScaleBounds(_defaultWordsPriorBounds, scaleFactor, paddingLeft);

            if (_gxBitmap != null)
                _gxBitmap.Dispose();
            if (_gxGraphics != null)
                _gxGraphics.Dispose();
            _gxBitmap = new Bitmap(this.Width, this.Height);
            _gxGraphics = Graphics.FromImage(_gxBitmap);

        }

        private void CalcElementFont()
        {
            foreach (ControlElement element in this.Buttons)
            {

            }
        }

        /// <summary>
        /// Multiplies every edge by the factor and adds the padding to x only. Convert.ToInt32 on a
        /// decimal rounds halves to even: (100, 40, 60, 50) at 1.25 with padding 10 gives (135, 50,
        /// 75, 62).
        /// </summary>
        private Rectangle ScaleBounds(Rectangle bounds, decimal factor, Int32 paddingLeft)
        {
            int y = Convert.ToInt32(bounds.Top * factor);

            int x = Convert.ToInt32(bounds.Left * factor) + paddingLeft;
            int width = Convert.ToInt32(bounds.Width * factor);
            int height = Convert.ToInt32(bounds.Height * factor);
            return new Rectangle(x, y, width, height);
        }


        #endregion

        #region Paint

        /// <summary>
        /// Left empty because OnPaint covers the whole surface with the buffer image, so erasing
        /// first would only add flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e)
        {

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The first paint can come before Scale has created the buffer.
            if (_gxBitmap == null)
            {
                _gxBitmap = new Bitmap(this.Width, this.Height);
                _gxGraphics = Graphics.FromImage(_gxBitmap);
            }
            Graphics g = _gxGraphics;
            // Each full paint redraws the strip and every key into the buffer from scratch.
            g.Clear(BackColor);
            this.OnPaintWordsArea(g);
            foreach (ControlElement element in this.Buttons)
            {
                this.PaintElement(g, element);
            }
            // Paint subscribers draw into the buffer, so their drawing is part of the image copied
            // to the screen.
            base.OnPaint(new PaintEventArgs(g, this.ClientRectangle));
            e.Graphics.DrawImage(_gxBitmap, 0, 0);
        }
        /// <summary>
        /// The text is cleared so the element paints only its background and state; the icon is
        /// then drawn over its bounds. The text stays empty afterwards.
        /// </summary>
        private void PaintIconElement(Graphics graphics, ControlElement element, Image image)
        {
            element.Text = String.Empty;
            element.Paint(graphics);
            ControlPaintEx.DrawImage(graphics, image, element.Bounds);
        }

        private Bitmap _gxBitmap = null;
        private Graphics _gxGraphics = null;
        /// <summary>
        /// Repaints just the given elements into the buffer and copies the whole buffer to the
        /// screen at once, without waiting for Invalidate; null entries are skipped. Needs
        /// _gxGraphics to exist.
        /// </summary>
        private void OnPaintElement(params ControlElement[] elements)
        {
            var g = _gxGraphics;
            foreach (var element in elements)
            {
                if (element == null)
                {
                    continue;
                }
                PaintElement(g, element);
            }
            using (var graph = this.CreateGraphics())
            {
                graph.DrawImage(_gxBitmap, 0, 0);
            }
        }

        private void PaintElement(Graphics graphics, ControlElement element)
        {
            // Chooses by lower-cased Name, which is the layout's type name.
            switch (element.Name.ToLowerInvariant())
            {
                case "backspace":
                    PaintIconElement(graphics, element, Resources.backspace);
                    break;
                case "input method":
                    PaintIconElement(graphics, element, Resources.earth);
                    break;
                case "enter":
                    PaintIconElement(graphics, element, Resources.enter);
                    break;
                case "esc":
                    PaintIconElement(graphics, element, Resources.keyboard);
                    break;
                case "space":
                    // The space key shows the current input method's name, set again on every
                    // paint.
                    element.Text = _inputMethodName;
                    element.Paint(graphics);
                    break;
                default:
                    element.Paint(graphics);
                    break;
            }
        }

        /// <summary>
        /// 呈现备选字
        /// </summary>
        protected virtual void OnPaintWordsArea(Graphics graphics)
        {
            // Non-Chinese layouts have a zero-height strip, so nothing is drawn for them.
            if (_wordsArea.IsEmpty || _wordsArea.Height == 0)
            {
                return;
            }

            //清空汉字区域
            graphics.FillRectangle(DrawingElement.GetSolidBrush(this.BackColor), _wordsArea);

            //输入汉字的内容
            if (_rawInputElement.Text.Length != 0)
            {
                _rawInputElement.Paint(graphics);
            }

            // The arrows appear only while there are candidates; their Enabled flags decide
            // whether taps on them turn pages.
            if (WordItems.Count != 0)
            {
                _wordsPriorElement.Paint(graphics);
                _wordsNextElement.Paint(graphics);
            }
            foreach (var element in WordItems)
            {
                element.Paint(graphics);
            }

        }

        #endregion

        #region 切换差部

        private void ChangeCharactors(String content)
        {
            // The content is split on spaces and assigned in order to _charKeys. Extra keys keep their
            // text, and extra tokens are ignored.
            string[] chars = content.Split(' ');
            for (int i = 0; i < _charKeys.Count; i++)
            {
                if (chars.Length <= i)
                {
                    break;
                }
                _charKeys[i].Text = chars[i];
            }
            Invalidate();
        }

        #endregion

        #region Fire 布局及属性改变事件

        private void RaiseInputMethodChanged(String oldMethod, String currentMethod)
        {
            // Shift, caps and the pressed key are reset while the old layout's elements are still
            // in place; the reload below then replaces all of them.
            RawInput = String.Empty;
            Shift = false;
            Capslock = false;
            MouseDownedButton = null;
            // The reload also rescales, so the elements changed below already have their final
            // bounds.
            ChangeLayout(currentMethod);


            if (_numberIME != null)
            {
                _numberIME.Selected = (this._iputMode == KeyboradIputModes.Number);
            }

            if (_iputMode == KeyboradIputModes.Number && numericDotButton != null)
            {
                // Uses the decimal separator of FormEx.CurrentCulture, so the key shows "," for
                // cultures that write decimals with a comma.
                numericDotButton.Text = FormEx.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            }

            // Number mode wins over the method, so a Chinese keyboard in number mode takes the
            // "number" branch.
            switch (_iputMode == KeyboradIputModes.Number ? "number" : currentMethod)
            {
                case CHINESE_SIMPLIFIED:
                    _enableWordsArea = true;
                    if (_chineseIME != null)
                    {
                        _chineseIME.Selected = true;
                    }
                    if (_shiftElement != null)
                    {
                        this._shiftElement.Enabled = false;
                    }
                    if (_capsLockElement != null)
                    {
                        this._capsLockElement.Enabled = false;
                    }
                    break;
                case "number":
                    _enableWordsArea = false;

                    if (_shiftElement != null)
                    {
                        this._shiftElement.Enabled = false;
                    }
                    if (_capsLockElement != null)
                    {
                        this._capsLockElement.Enabled = false;
                    }
                    break;
                // The Greek layout starts with caps lock on; this case leaves _enableWordsArea and
                // the enabled state of the Shift and Caps Lock keys untouched.
                case "el":
                    Capslock = true;
                    break;
                default:
                    _enableWordsArea = false;

                    if (_englishIME != null)
                    {
                        _englishIME.Selected = true;
                    }
                    if (_shiftElement != null)
                    {
                        this._shiftElement.Enabled = true;
                    }
                    if (_capsLockElement != null)
                    {
                        this._capsLockElement.Enabled = true;
                    }
                    break;
            }

            // Dictionaries are looked up by method name; zh-chs falls back to the entry named
            // "chinese".
            if (DictProvider.Dicts.ContainsKey(currentMethod))
            {
                CurrentDict = DictProvider.Dicts[currentMethod];
            }
            else if (currentMethod == CHINESE_SIMPLIFIED)
            {
                CurrentDict = DictProvider.Dicts["chinese"];
            }
            else
            {
                CurrentDict = null;
            }

            Invalidate();
        }

        private void ChangeLayout(String inputMethod)
        {
            // "fa" in number mode gives "fa_number.xml"; when no such file exists, LoadDesignFile
            // falls back to en_number.
            String fileName = String.Format("{0}{1}.xml", inputMethod, _iputMode == KeyboradIputModes.Number ? "_number" : String.Empty);
            LoadDesign(fileName);
        }

        private void RaiseButtonClick(ControlElement button)
        {
            KeyboardEventArgs e = new KeyboardEventArgs();

            // Command is the layout type name and Data the key's current text, so the case shown
            // on the key at click time is what gets typed.
            e.Command = button.Name;
            e.Data = button.Text;
            this.OnButtonClick(e);
        }

        /// <summary>
        /// 触发点击按钮事件
        /// </summary>
        protected virtual void OnButtonClick(KeyboardEventArgs e)
        {
            // Subscribers run first; setting Handled skips all built-in processing below.
            if (ButtonClickHandler != null)
            {
                ButtonClickHandler(this, e);
                if (e.Handled == true)
                {
                    return;
                }
            }

            char c;
            switch (e.Command)
            {
                case "Character":
                    // Shift acts for one character; Data was taken before this reset, so the typed
                    // character keeps the case it was shown with.
                    Shift = false;
                    //如果启用切词逻辑
                    if (_enableWordsArea)
                    {
                        try
                        {
                            // Convert.ToChar throws for text that is not exactly one character,
                            // and the catch sends such text straight to the target. Only a–z go
                            // into RawInput: "b" is collected, while "B" or "1" is inserted
                            // directly.
                            c = Convert.ToChar(e.Data);
                            if (c >= A && c <= Z)
                            {
                                this.RawInput += e.Data;
                            }
                            else
                            {
                                ProcessControlText(e.Data);
                            }
                        }
                        catch
                        {
                            ProcessControlText(e.Data);
                        }

                    }
                    else
                    {
                        ProcessControlText(e.Data);
                    }

                    break;
                case "Backspace":
                    // Pending letters are removed first; the target is edited only once RawInput
                    // is empty.
                    if (this.RawInput == null || this.RawInput.Length == 0)
                    {
                        BackspaceControlText();
                    }
                    else
                    {
                        this.RawInput = this.RawInput.Remove(this.RawInput.Length - 1, 1);
                    }
                    break;
                case "Space":

                    // A space typed during entry becomes part of RawInput, so the dictionary sees
                    // it.
                    if (_enableWordsArea && this.RawInput.Length != 0)
                    {
                        this.RawInput += " ";
                    }
                    else
                    {
                        ProcessControlText(" ");
                    }

                    break;
                case "Enter":
                    // Enter with pending letters does nothing; otherwise it adds a line break to a
                    // multiline target.
                    if (!_enableWordsArea || this.RawInput.Length == 0)
                    {
                        CRLFControlText();
                    }
                    break;
                case "Shift":
                    // Disabled in Chinese and number modes by RaiseInputMethodChanged.
                    if (!_shiftElement.Enabled)
                    {
                        break;
                    }
                    Shift = !Shift;
                    break;
                case "CapsLock":
                    if (!_capsLockElement.Enabled)
                    {
                        break;
                    }
                    Capslock = !Capslock;
                    break;
                // The globe key and the "en" key both cycle to the next method.
                case "Input Method":
                    this.ChangeToNextInputMethod();
                    break;
                case Keyboard.ENGLISH:
                    this.ChangeToNextInputMethod();
                    break;
                case Keyboard.CHINESE_SIMPLIFIED:
                    // Ignored by the setter while EnableCHS is false.
                    InputMethod = CHINESE_SIMPLIFIED;
                    break;
                case "Number":

                    // Toggles between character and number mode for the current method.
                    var newStyle = _iputMode == KeyboradIputModes.Char ? KeyboradIputModes.Number : KeyboradIputModes.Char;
                    this.ChangeInputStyle(newStyle);
                    break;
                case "Left":
                    this.ChangeInputCursor(-1);
                    break;
                case "Right":
                    this.ChangeInputCursor(1);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Cycles through InputMethods, case-insensitively. With en, zh-chs, fa, el, pt: from "pt"
        /// the index passes the end and wraps to "en"; from "en" with EnableCHS off, zh-chs is
        /// skipped and "fa" is chosen. A method not in the list restarts at index 0. Choosing a
        /// method also returns number mode to character mode.
        /// </summary>
        private void ChangeToNextInputMethod()
        {
            //从当前输入法获取
            var currentInputMethod = InputMethod;

            var newMethod = ENGLISH;
            var index = 0;
            //查找当前索引
            for (int i = 0; i < InputMethods.Count; i++)
            {
                if (String.Compare(currentInputMethod, InputMethods[i], true) == 0)
                {
                    index = i + 1;
                }
            }
            if (index > InputMethods.Count - 1)
            {
                index = 0;
            }
            // The setter refuses zh-chs while EnableCHS is off, so it is passed over.
            if (!EnableCHS && String.Compare(InputMethods[index], CHINESE_SIMPLIFIED, true) == 0)
            {
                index = (index + 1) % InputMethods.Count;
            }
            if (index >= 0)
            {
                newMethod = InputMethods[index];
            }
            InputMethod = newMethod;
        }

        public void ChangeInputStyle(KeyboradIputModes inputMode)
        {
            // Raised with the same method because the InputMethod setter would return early; this
            // reloads the layout with or without the _number suffix.
            this._iputMode = inputMode;
            RaiseInputMethodChanged(_inputMethod, _inputMethod);
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        private void SetFocus()
        {
            // Puts focus back on the target after a tap on the keyboard, so the caret stays
            // visible.
            if (TargetControl != null && !TargetControl.Focused)
            {
                TargetControl.Focus();
            }
        }

        protected virtual void RaiseCapsLockChanged()
        {
            if (_capsLockElement != null)
            {
                // Repainting is left to UpperCharactors, which invalidates the control.
                this._capsLockElement.Selected = this.Capslock;
            }
            UpperCharactors();
        }

        protected virtual void RaiseShiftChanged()
        {
            if (_shiftElement != null)
            {
                this._shiftElement.Selected = this.Shift;
            }
            UpperCharactors();
            Invalidate();
        }

        /// <summary>
        /// Upper case applies ToUpper to each character key's text; lower case restores the key's
        /// original text from the start of its Tag, e.g. Tag "q;..." gives "q". Key texts are left
        /// alone in number mode, but candidates are cleared in every mode.
        /// </summary>
        protected void UpperCharactors()
        {
            if (_iputMode != KeyboradIputModes.Number)
            {
                Boolean upperCase = (_capslock && !_shift) || (!_capslock && _shift);
                foreach (ControlElement element in _charKeys)
                {
                    if (upperCase)
                    {
                        element.Text = element.Text.ToUpper();
                    }
                    else
                    {
                        String key = element.Tag.ToString().Substring(0, element.Text.Length);
                        element.Text = key;
                    }
                }
            }

            if (WordItems != null && WordItems.Count != 0)
            {
                _wordItems.Clear();
            }
            Invalidate();
        }

        protected virtual void RaiseRawInputChanged()
        {
            // No explicit words, so candidates come from the current dictionary.
            RaiseRawInputChanged(null);
        }

        protected virtual void RaiseRawInputChanged(string[] words)
        {
            // Every change resets paging: candidates, page ranges and the current page all start
            // over.
            _rawInputElement.Text = RawInput;
            this._lemmas = null;
            this.WordItems.Clear();
            this._pageRanges.Clear();
            this._wordsCurrentPage = 0;

            if (words != null)
            {
                _words = words;
                // The first alternate becomes RawInput through the field, so no further lookup is
                // raised.
                _rawInput = words[0];
            }
            else if (CurrentDict != null && RawInput.Length != 0)
            {
                // Only when there is input and a dictionary; otherwise the list is empty.
                _words = CurrentDict.GetWords(RawInput);
            }
            else
            {
                _words = new string[0];
            }

            this.GenerateWordsArea();
        }

        /// <summary>
        /// Lays out one page of candidates starting just right of the raw input element and
        /// stopping before the "&lt;" button. Widths come from MeasureString on the buffer's
        /// Graphics plus 4 px each side, at least 52. With the raw element ending at 124, a word
        /// measuring 30 px is widened to 52 and spans 123–175; the next one starts at 174.
        /// </summary>
        private void GenerateWordsArea()
        {
            Graphics graphics = _gxGraphics;

            int x = this._rawInputElement.Bounds.Right - 1;
            int maxRight = this._wordsPriorElement.Bounds.Left;

            _wordsNextElement.Enabled = false;
            _wordsPriorElement.Enabled = false;
            this.WordItems.Clear();

            int offset = 0;


            int pageIndex = this._wordsCurrentPage - 1;
            // Page n starts after page n−1's last word: if page 0 held indices 0–6, page 1 starts
            // at 7. The "<" button is enabled only from page 1 on.
            if (_wordsCurrentPage != 0 && this._pageRanges.Count > pageIndex)//前一页有数据
            {
                offset = _pageRanges[pageIndex].EndIndex + 1;
                _wordsPriorElement.Enabled = true;
            }

            //输入汉字的索引
            if (_words != null)
            {
                for (int i = offset; i < _words.Length; i++)
                {
                    ControlElement element = new ControlElement();
                    element.Text = _words[i];
                    int width = (int)graphics.MeasureString(element.Text, _wordsFont).Width + 2 * _wordItemPadding;
                    if (width < _wordItemMinWidth)
                    {
                        width = _wordItemMinWidth;
                    }
                    element.Font = _wordsFont;
                    element.Bounds = new Rectangle(x, _wordsArea.Top, width, _wordsArea.Height);
                    element.BackColor = _rawInputElement.BackColor;
                    element.ForeColor = _wordsForeColor;

                    // The first word that does not fit is not added; it enables ">" and becomes
                    // the first word of the next page.
                    if (element.Bounds.Right > maxRight)
                    {
                        _wordsNextElement.Enabled = true;
                        break;
                    }

                    this._wordItems.Add(element);
                    x = element.Bounds.Right - 1;
                }
            }

            var range = new PageRange();
            range.StartIndex = offset;
            // When nothing fits, EndIndex becomes offset − 1.
            range.EndIndex = offset + _wordItems.Count - 1;

            // A new page is appended; a page visited before has its range overwritten.
            if (this._pageRanges.Count <= this._wordsCurrentPage)
            {
                _pageRanges.Add(range);
            }
            else
            {
                this._pageRanges[this._wordsCurrentPage] = range;
            }

            using (var graphic = CreateGraphics())
            {
                // The strip is drawn into the buffer, and the whole buffer is copied to the screen
                // at once.
                this.OnPaintWordsArea(graphics);
                graphic.DrawImage(_gxBitmap, 0, 0);
            }

        }

        #endregion

        #region 与系统输入框绑定的操作方法

        /// <summary>
        /// Moves the caret by the increment within 0 to Text.Length; moves past either end and
        /// non-TextBox targets are ignored.
        /// </summary>
        private void ChangeInputCursor(int increment)
        {
            if (TargetControl != null && TargetControl is TextBox)
            {
                TextBox textBoxControl = TargetControl as TextBox;
                int start = textBoxControl.SelectionStart;
                start += increment;
                if (start >= 0 && start <= textBoxControl.Text.Length)
                {
                    textBoxControl.SelectionStart = start;
                }
            }
        }

        private static readonly String CRLF = "\r\n";
        /// <summary>
        /// Only a multiline TextBox receives the line break; any other target gets nothing.
        /// </summary>
        private void CRLFControlText()
        {
            if (TargetControl != null && TargetControl is TextBox)
            {
                TextBox textBoxControl = TargetControl as TextBox;
                if (textBoxControl.Multiline)
                {
                    ProcessControlText(CRLF);
                }
            }
        }

        /// <summary>
        /// A selection is deleted first; otherwise the character before the caret goes, or both
        /// characters of a CRLF. In "ab\r\ncd" with the caret at 4, "\r\n" is removed and the caret
        /// moves to 2. Targets that are not TextBoxes lose their last character.
        /// </summary>
        private void BackspaceControlText()
        {

            if (TargetControl != null && TargetControl.Text.Length != 0)
            {
                if (TargetControl is TextBox)
                {
                    TextBox textBoxControl = TargetControl as TextBox;
                    int start = textBoxControl.SelectionStart;
                    if (textBoxControl.SelectionLength != 0)
                    {
                        textBoxControl.Text = textBoxControl.Text.Remove(start, textBoxControl.SelectionLength);
                        textBoxControl.SelectionLength = 0;
                        textBoxControl.SelectionStart = start;
                    }
                    else
                    {
                        if (start == 0)
                        {
                            return;
                        }

                        var deleteCharCount = 1;

                        if (start >= CRLF.Length && textBoxControl.Text.Substring(start - CRLF.Length, CRLF.Length) == CRLF)
                        {
                            deleteCharCount = CRLF.Length;
                        }
                        textBoxControl.Text = textBoxControl.Text.Remove(start - deleteCharCount, deleteCharCount);
                        textBoxControl.SelectionStart = start - deleteCharCount;
                    }
                }
                else
                {

                    TargetControl.Text = TargetControl.Text.Remove(TargetControl.Text.Length - 1, 1);
                }
            }
        }

        private void ProcessControlText(String word)
        {
            if (TargetControl != null)
            {
                if (TargetControl is TextBox)
                {
                    TextBox textBoxControl = TargetControl as TextBox;
                    // Refuses the whole insertion if the result would exceed MaxLength: with
                    // MaxLength 10, 9 characters and no selection, "ab" gives 11 and nothing is
                    // inserted. Returning here also keeps RawInput and Shift as they were.
                    if (textBoxControl.Text.Length - textBoxControl.SelectionLength + word.Length > textBoxControl.MaxLength)
                    {
                        return;
                    }
                    int start = textBoxControl.SelectionStart;
                    if (textBoxControl.SelectionLength != 0)
                    {
                        //当前光标下有字符串选中
                        textBoxControl.Text = textBoxControl.Text.Remove(start, textBoxControl.SelectionLength);
                        textBoxControl.SelectionLength = 0;
                    }
                    // Assigning Text resets the caret, so it is set again after the inserted text.
                    textBoxControl.Text = textBoxControl.Text.Insert(start, word);
                    textBoxControl.SelectionStart = start + word.Length;
                }
                else
                {
                    // Targets that are not TextBoxes only ever get text appended at the end.
                    TargetControl.Text += word;
                }
            }
            // Once text is committed, pending letters and their candidates are cleared and the
            // one-shot shift is released, even when there is no target.
            RawInput = String.Empty;
            Shift = false;
        }

        #endregion

        /// <summary>
        /// Hit order: the raw input text commits itself; otherwise the page arrows, then candidate
        /// words, then keys. The timer starts for every press, whatever was hit.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Point point = new Point(e.X, e.Y);
            // In layouts with a zero-height strip these bounds contain no point.
            if (this._rawInputElement.Bounds.Contains(point))
            {
                ProcessControlText(this._rawInputElement.Text);
            }
            else
            {
                //鼠标按下文字候选区域向后方向按钮
                if (this._wordsNextElement.Enabled && this._wordsNextElement.Bounds.Contains(point))
                {
                    // Turning a page does not end the handler; the candidate and key checks below
                    // still run against the new page.
                    this.WordsCurrentPage += 1;
                }
                if (this._wordsPriorElement.Enabled && this._wordsPriorElement.Bounds.Contains(point))
                {
                    if (this.WordsCurrentPage > 0)
                    {
                        this.WordsCurrentPage -= 1;
                    }
                }

                Boolean wordSelected = false;
                foreach (ControlElement element in WordItems)
                {
                    if (element.Bounds.Contains(new Point(e.X, e.Y)))
                    {
                        ProcessControlText(element.Text);

                        wordSelected = true;// 选中词结束循环
                        break;
                    }
                }

                if (!wordSelected)
                {
                    foreach (var button in Buttons)
                    {
                        if (button.Bounds.Contains(point))
                        {
                            // The first key whose bounds contain the point is pressed; the setter
                            // repaints it right away.
                            this.MouseDownedButton = button;
                            break;
                        }
                    }
                }
            }

            SetFocus();
            Keyboard.StartTimer(this);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            Point point = new Point(e.X, e.Y);
            // The click fires only if the release is inside the pressed key, so sliding off a key
            // cancels it.
            if (MouseDownedButton != null)
            {
                if (MouseDownedButton.Bounds.Contains(point))
                {
                    this.OnButtonClick();
                }
                this.MouseDownedButton = null;
            }

            Keyboard.StopTimer();
        }

        protected virtual void OnButtonClick()
        {
            if (_mouseDownedButton != null)
            {
                this.RaiseButtonClick(_mouseDownedButton);
            }
        }

        private ControlElement _mouseDownedButton;
        /// <summary>
        /// Exactly one key shows the pressed state; the setter unpresses the old one, presses the
        /// new one and repaints both at once.
        /// </summary>
        public ControlElement MouseDownedButton
        {
            get
            {
                return _mouseDownedButton;
            }
            set
            {
                if (_mouseDownedButton == value)
                {
                    return;
                }
                // A Number click gets here through RaiseInputMethodChanged, which clears this
                // property just before the layout is reloaded; the repaint is skipped in that
                // case.
                bool numericModel = false;
                if (_mouseDownedButton != null)
                {
                    numericModel = string.Compare(_mouseDownedButton.Name, "number", true) == 0;
                }


                ControlElement bt = _mouseDownedButton;

                if (_mouseDownedButton != null)
                {
                    _mouseDownedButton.IsMouseDown = false;
                }
                _mouseDownedButton = value;
                if (_mouseDownedButton != null)
                {
                    _mouseDownedButton.IsMouseDown = true;
                }
                if (!numericModel)
                {
                    OnPaintElement(bt, _mouseDownedButton);
                }
            }
        }

        #endregion

    }

    /// <summary>
    /// 键盘输入方式
    /// </summary>
    public enum KeyboradIputModes
    {
        /// <summary>
        /// 字符
        /// </summary>
        Char = 0,
        /// <summary>
        /// 数字
        /// </summary>
        Number = 1
    }
}
