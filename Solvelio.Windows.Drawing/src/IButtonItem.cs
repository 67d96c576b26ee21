namespace Solvelio.Windows.Drawing {
    using System.Drawing;
    
    
    /// Provides the properties and interactions for the button component.
    public interface IButtonItem {
        
        /// Get or set the button text.
        string Text { get; set; }
        
        /// Get or set the background image for the button control.
        System.Drawing.Image BackgroundImage { get; set; }
        
        /// Get or set the font that the button's text is drawn with.
        System.Drawing.Font Font { get; set; }
        
        /// Get or set the foreground color of the control.
        System.Drawing.Color ForeColor { get; set; }
        
        /// Get or set the background color of the control.
        System.Drawing.Color BackColor { get; set; }
        
        /// Get or set the bounds of the button.
        System.Drawing.Rectangle Bounds { get; set; }
        
        /// Get a value that determines whether the control is focused.
        bool Focused { get; }
        
        /// Get a value that determines whether mouse is pressed down.
        bool IsMouseDown { get; }
        
        /// Get or set a value that determines whether the button is available to respond to user interaction.
        bool Enabled { get; set; }
        
        /// Get or set the container control.
        System.Windows.Forms.Control Parent { get; set; }
        
        /// Get or set a value that determines whether the button is the first-word button of the first line.
        bool IsFirstWordOnFirstLine { get; set; }
        
        /// Get or set a value that determines whether the button stopped animation.
        bool Stoped { get; set; }
        
        /// Get or set the tag.
        object Tag { get; set; }

        /// Get or set the name of the item.
        string Name { get; set; }
    }
}
