using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Solvelio.Windows.Controls {
    /// <devdoc>
	///     This is the site that we provide for the components we create. We provide the component with this
	///     in the hopes that they will not go behind our back and change properties that we may be monitoring.
	/// </devdoc>
	internal class DataGridExComponentPropertyGridSite : ISite, IServiceProvider {
		bool inGetService;
		IComponent comp;
		IServiceProvider sp;

		public DataGridExComponentPropertyGridSite(IServiceProvider sp, IComponent comp){
			this.sp = sp;
			this.comp = comp;
		}

		public object GetService(Type t) {
			// Guard against re-entry: if the provider asks this site for a service while
			// answering, null is returned instead of recursing.
			if (inGetService) {
				return null;
			}
			if (sp != null) {
				try {
					inGetService = true;
					return sp.GetService(t);
				}
				finally {
					// Reset in finally so an exception from the provider does not leave the site
					// refusing every later request.
					inGetService = false;
				}
			}
			return null;
		}

		public IComponent Component {
			get {
				return comp;
			}
		}

		/// <summary>
		/// No container, no name and never in design mode, so the sited component behaves as at run
		/// time.
		/// </summary>
		public IContainer Container {
			get {
				return null;
			}
		}

		public bool DesignMode {
			get {
				return false;
			}
		}

		public string Name {
			get {
				return null;
			}
			set {
			}
		}
	}
}
