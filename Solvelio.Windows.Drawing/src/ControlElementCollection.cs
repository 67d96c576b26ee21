/*
 * Gives lists of ControlElement a named type, with all List behavior unchanged.
 */
using System.Collections.Generic;

namespace Solvelio.Windows.Drawing
{
    public class ControlElementCollection : List<ControlElement>
    {
    }
}
