/*
 * Designer type editor for cell styles; because GetEditStyle returns Modal, the property grid
 * shows an ellipsis button that invokes EditValue.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;

namespace Solvelio.Windows.Controls.Designer
{
	internal class DataGridExCellStyleEditor : UITypeEditor
	{
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			return null;
		}

		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		private DataGridExCellStyleBuilder builderDialog;

		private object value;
	}
}
