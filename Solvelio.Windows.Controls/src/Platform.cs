/*
 * Wraps native window calls for Windows CE and desktop Windows. SetWindowPos and GetWindowLong
 * pick coredll.dll or user32.dll by checking the OS platform on every call. FindWindow,
 * GetWindowRect, MoveWindow, SystemParametersInfo and SHFullScreen are imported from the CE
 * libraries only. The static constructor works out once whether the device reports the PocketPC
 * platform type. The internal helpers build on these to read or set a window's top-most state and
 * bounds, to show or hide the input panel button, and to move the task bar below the screen and
 * back.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Solvelio.Windows.Controls
{
	/// <summary>
	/// Summary description for Platform.
	/// </summary>
	internal static class Platform
	{
		static Platform()
		{
			// Non-CE systems skip the native query, so coredll.dll is not called for this check
			// there.
			if (System.Environment.OSVersion.Platform != PlatformID.WinCE)
			{
				m_isPocketPC = false;
				return;
			}
			m_isPocketPC = GetPocketPC();

		}

		#region API Wrapper for WindowsCE

		#region APIs

		#region SystemParametersInfo

		[DllImport("Coredll.dll", EntryPoint = "SystemParametersInfoW", CharSet = CharSet.Unicode)]
		private static extern int SystemParametersInfo4Strings(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

		private const uint SPI_GETPLATFORMTYPE = 257; // 0x101

		#endregion
	
		#region FindWindow

		[DllImport("coredll.dll")]
		private static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

		#endregion

		#region SetWindowPos

		/// <summary>
		/// Special insert-after handles for SetWindowPos: 1 bottom, -2 not top-most, 0 top, -1
		/// top-most.
		/// </summary>
		private static IntPtr HWND_BOTTOM = (IntPtr)1;
		private static IntPtr HWND_NOTOPMOST = (IntPtr)(-2);
		private static IntPtr HWND_TOP = (IntPtr) 0;
		private static IntPtr HWND_TOPMOST = (IntPtr)(-1);

		private const uint SWP_NOACTIVATE = 16; 
		private const uint SWP_NOSIZE = 1; 
		private const uint SWP_NOZORDER = 4;
		private const uint SWP_NOMOVE = 2;

		[DllImport("coredll.dll", CharSet=CharSet.Unicode, EntryPoint="SetWindowPos")]
		private static extern bool SetWindowPos_CE(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

		[DllImport("user32.dll", CharSet=CharSet.Unicode, EntryPoint="SetWindowPos")]
		private static extern bool SetWindowPos_DSK(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

		private static bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags)
		{
			if (System.Environment.OSVersion.Platform == System.PlatformID.WinCE)
			{
				return SetWindowPos_CE(hWnd, hWndInsertAfter, X, Y, cx, cy, uFlags);
			}
			else
			{
				return SetWindowPos_DSK(hWnd, hWndInsertAfter, X, Y, cx, cy, uFlags);
			}
		}

		#endregion

		#region GetWindowLong

		[DllImport("coredll.dll", CharSet = CharSet.Unicode, EntryPoint = "GetWindowLong")]
		private static extern uint GetWindowLong_CE(IntPtr hWnd, int nIndex);

		[DllImport ("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetWindowLong")]
		private static extern uint GetWindowLong_DSK (IntPtr hWnd, int nIndex);

		private static uint GetWindowLong(IntPtr hWnd, int nIndex)
		{
			if (System.Environment.OSVersion.Platform == System.PlatformID.WinCE)
			{
				return GetWindowLong_CE(hWnd, nIndex);
			}
			else
			{
				return GetWindowLong_DSK(hWnd, nIndex);
			}

		}

		#endregion

		#region GetWindowRect

		[StructLayout(LayoutKind.Sequential)]
		private struct RECT 
		{
			public int left;
			public int top;
			public int right;
			public int bottom;

			public Rectangle ToRectangle()
			{
				// Turns edge coordinates into a size: left 0, top 294, right 240, bottom 320 gives
				// (0,294,240,26).
				return new Rectangle(left, top, right - left, bottom - top);
			}
		}

		[DllImport("coredll.dll")]
		private static extern int GetWindowRect(IntPtr hWnd, ref RECT lpRect);

		#endregion

		#region MoveWindow

		[DllImport("coredll.dll")]
		private static extern int MoveWindow(IntPtr hwnd, int X, int Y, int nWidth,
			int nHeight, bool bRepaint);
		#endregion

		#region FullScreen Mode

		[DllImport("aygshell.dll")]
		private static extern uint SHFullScreen(IntPtr hwndRequester, uint dwState);
		private const uint SHFS_SHOWSIPBUTTON = 4;
		private const uint SHFS_HIDESIPBUTTON = 8;

		#endregion

		#region WS_EX_TOPMOST

		private const int GWL_EXSTYLE = -20;
		private const uint WS_EX_TOPMOST = 8;

		#endregion

		#endregion


		internal static bool GetTopMost(IntPtr hWnd)
		{
			// The window is top-most when the WS_EX_TOPMOST bit (8) is set in the extended style
			// read through GWL_EXSTYLE (-20).
			return (GetWindowLong(hWnd, GWL_EXSTYLE) & WS_EX_TOPMOST) == WS_EX_TOPMOST;
		}

		internal static bool SetBounds(IntPtr hWnd, Rectangle r)
		{
			// Moves and sizes the window in one call. SWP_NOZORDER makes the zero insert-after
			// handle ignored, and SWP_NOACTIVATE leaves activation unchanged.
			return SetWindowPos(hWnd, IntPtr.Zero, 
				r.X, r.Y, r.Width, r.Height,
				SWP_NOACTIVATE | SWP_NOZORDER);
		}

		internal static bool SetTopMost(IntPtr hWnd, bool topMost)
		{
			// SWP_NOMOVE and SWP_NOSIZE make the zero coordinates ignored, so only the z-order
			// changes.
			return SetWindowPos(hWnd, topMost? HWND_TOPMOST : HWND_NOTOPMOST,
				0, 0, 0, 0, SWP_NOACTIVATE | SWP_NOMOVE | SWP_NOSIZE);
		}

		internal static bool SendBackTaskBar()
		{
			// Finds the task bar window by its class name; gives false when there is none.
			IntPtr hwndTaskbar = FindWindow("HHTaskBar","");
			if (hwndTaskbar != IntPtr.Zero)
			{
				return SetWindowPos(hwndTaskbar, HWND_BOTTOM, 0, 0, 0, 0, 
					SWP_NOMOVE | SWP_NOSIZE | SWP_NOACTIVATE);
			}
			return false;
		}
		
		internal static uint ShowSip(IntPtr hwnd, bool visible)
		{
			if (IsPocketPC)
			{
				// Returns 0 without any native call on devices that are not PocketPC.
				return SHFullScreen(hwnd, visible? SHFS_SHOWSIPBUTTON : SHFS_HIDESIPBUTTON);
			}
			return 0;
		}

		/// <summary>
		/// hide task bar and return the original bounds.
		/// </summary>
		/// <returns></returns>
		internal static Rectangle HideTaskBar()
		{
			Rectangle bounds = Rectangle.Empty;
			IntPtr hwndTaskbar = FindWindow("HHTaskBar","");
			if (hwndTaskbar != IntPtr.Zero)
			{
				RECT rect = new RECT();
				// The bar is moved so its top sits on the primary screen's bottom edge, keeping X,
				// width and height. The window stays shown but off screen. The result is
				// Rectangle.Empty when the bar is not found, and it should be passed to
				// ShowTaskBar later.
				GetWindowRect(hwndTaskbar, ref rect);
				bounds = rect.ToRectangle();
				MoveWindow(hwndTaskbar, bounds.X, Screen.PrimaryScreen.Bounds.Bottom, 
					bounds.Width, bounds.Height, false);
			}
			return bounds;
		}

		internal static void ShowTaskBar(Rectangle bounds)
		{
			IntPtr hwndTaskbar = FindWindow("HHTaskBar","");
			if (hwndTaskbar != IntPtr.Zero)
			{
				// X, Y and height come from the saved bounds, but the width comes from the primary
				// screen's current width.
				MoveWindow(hwndTaskbar, bounds.X, bounds.Y, 
					Screen.PrimaryScreen.Bounds.Width, bounds.Height, false);
			}
		}

		#region IsPocketPC

		private static bool m_isPocketPC;

		private static bool GetPocketPC()
		{
			StringBuilder sb = new StringBuilder(50);
			// Reads the platform type text into a 50-character buffer and compares it without
			// regard to case.
			SystemParametersInfo4Strings(SPI_GETPLATFORMTYPE, (uint)sb.Capacity, sb, 0);
			return string.Compare(sb.ToString(), "PocketPC", true) == 0;
		}

		internal static bool IsPocketPC
		{
			get { return m_isPocketPC; }
		}

		#endregion

		#endregion
	}
}
