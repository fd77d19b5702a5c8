/*
 * Wraps a native Win32 top-level window that shows a pause checkbox and a read-only multiline log
 * edit control. Other threads hand work to the window's thread by queueing an action and posting
 * the custom CT_INVOKE_DISPATCH message, and WndProc dequeues one action per message. Log text
 * collects in a StringBuilder capped at EditMaxLen and is flushed into the edit control after a
 * 300 ms delay, but only while the window is visible and not paused. Showing the window or
 * unticking Pause also flushes. WM_CLOSE sets the closed flag and clears the registry value that
 * GetRunningInstanceHWnd reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Win32;
using CalsaTor.Exceptions;
using CalsaTor.Native;
using CalsaTor.Events;

namespace CalsaTor
{
	class MainWindow
	{
		/// <summary>
		/// Stays zero until CreateWindow succeeds; while it is zero, Show and DispatchPost throw
		/// WindowNotCreatedException and Close does nothing.
		/// </summary>
		public nint HWnd { get; private set; } = IntPtr.Zero;
		public int ThreadId { get; private set; }
		public string Title { get; set; } = "MelraZo";
		public bool IsLoaded { get; private set; }
		/// <summary>
		/// _isClosed is an int so that the WM_CLOSE handler can set it with Volatile.Write; 1 means
		/// closed.
		/// </summary>
		public bool IsClosed => _isClosed == 1;
		/// <summary>
		/// While hidden, State reports Hide whatever the last placement command was.
		/// </summary>
		public ShowWindowCommands State => (_isHide) ? ShowWindowCommands.Hide : _showCmd;
		public bool IsVisible => _isClosed != 1 && IsLoaded && !_isHide;
		public bool IsLogPause { get; private set; }

		public event EventHandler<WndProcArgs> OnWndProc;
		public event EventHandler OnLoaded;
		public event EventHandler OnClosing;
		public event EventHandler<WndStateArgs> OnStateChanged;
		public event EventHandler<WndVisibleArgs> OnVisibleChanged;

		nint _hLog = IntPtr.Zero, _hLogPause = IntPtr.Zero;
		Icon _icon;
		/// <summary>
		/// Holds the delegate passed to RegisterClassEx so it stays referenced for as long as
		/// native code may call the window procedure.
		/// </summary>
		WndProc _wndProc;
		int _isClosed;
		/// <summary>
		/// Starts true because the window counts as hidden until WM_SHOWWINDOW reports otherwise.
		/// </summary>
		bool _isHide = true;
		ShowWindowCommands _showCmd;
		
		/// <summary>
		/// Guarded by its own lock: DispatchPost enqueues one action per posted message, and
		/// InvokeDispatchAction dequeues one per message received.
		/// </summary>
		readonly Queue<Action> _dispatchActions = new Queue<Action>();
		const int EditMaxLen = 30000;
		StringBuilder _logBuffer = new StringBuilder();
		/// <summary>
		/// True while a delayed flush is pending, so PrintLog calls in that window only append to
		/// the buffer.
		/// </summary>
		bool _isLogBusy;
		const int IDB_LOG = 1;
		const int IDB_LOG_PAUSE = 2;

		public MainWindow()
		{
			OnVisibleChanged += MainWindow_OnVisibleChanged;
		}

		public void Show(ShowWindowCommands cmd)
		{
			if (IsClosed) throw new WindowClosedException();
			nint hWnd = HWnd;
			if (hWnd == IntPtr.Zero) throw new WindowNotCreatedException();

			DispatchAsync(() =>
			{
				Win32.ShowWindow(hWnd, cmd);
			}).Wait();
		}

		public void Close()
		{
			if (IsClosed) return;
			nint hWnd = HWnd;
			if (hWnd == IntPtr.Zero) return;

			DispatchAsync(() =>
			{
				Win32.SendMessage(hWnd, WM.CLOSE, IntPtr.Zero, IntPtr.Zero);
			}).Wait();
		}

		/// <summary>
		/// Appends under the buffer lock, then schedules at most one RefreshLog 300 ms later;
		/// messages that arrive during the delay go out in the same flush.
		/// </summary>
		public async void PrintLog(string msg)
		{
			if (IsClosed || string.IsNullOrEmpty(msg)) return;
			lock (_logBuffer)
			{
				const int brLen = 2; //\r\n

				//msgが文字数制限以上なら切り捨てる
				if (msg.Length + brLen > EditMaxLen) msg = msg.Substring(msg.Length + brLen - EditMaxLen);

				if (_logBuffer.Length + msg.Length + brLen > EditMaxLen)
				{
					// Drops the oldest text from the front, e.g. buffer 29000 + msg 1500 + 2 gives
					// cutLen 502.
					int cutLen = _logBuffer.Length + msg.Length + brLen - EditMaxLen;
					_logBuffer.Remove(0, cutLen);
				}
				_logBuffer.AppendLine(msg);
			}

			//ログの表示条件を満たしていなければ終了
			if (!IsVisible || IsLogPause || _isLogBusy) return;

			_isLogBusy = true;
			await Task.Delay(300);
			RefreshLog();
			_isLogBusy = false;
		}

		/// <summary>
		/// Takes and clears the buffer under the lock so each line is appended once, then appends
		/// it on the window thread.
		/// </summary>
		public void RefreshLog()
		{
			if (IsClosed || !IsLoaded) return;

			string text;
			lock (_logBuffer)
			{
				text = _logBuffer.ToString();
				_logBuffer.Clear();
			}
			if (string.IsNullOrEmpty(text)) return;

			DispatchPost(() => EditAppend(_hLog, text));
		}

		/// <summary>
		/// Runs the action inline when called on the window thread, even after close; otherwise it
		/// queues the action and posts a message without waiting.
		/// </summary>
		public void DispatchPost(Action action)
		{
			if (action == null) throw new ArgumentNullException(nameof(action));

			if (Win32.GetCurrentThreadId() == ThreadId) //メインスレッドの場合は直接呼ぶ
			{
				action();
				return;
			}

			if (IsClosed) throw new WindowClosedException();
			nint hWnd = HWnd;
			if (hWnd == IntPtr.Zero) throw new WindowNotCreatedException();

			lock (_dispatchActions)
			{
				// The queue is capped at 999 pending actions; DispatchPost throws instead of
				// growing it.
				if (_dispatchActions.Count == 999) throw new DispatchQueueExceedLimit();
				_dispatchActions.Enqueue(action);
			}

			Win32.PostMessage(hWnd, WM.CT_INVOKE_DISPATCH, IntPtr.Zero, IntPtr.Zero);
		}

		/// <summary>
		/// Catches exceptions thrown by the action so that they fault the returned task instead of
		/// propagating into the window procedure.
		/// </summary>
		public Task DispatchAsync(Action action)
		{
			if (action == null) throw new ArgumentNullException(nameof(action));

			var tcs = new TaskCompletionSource<int>();
			DispatchPost(() =>
			{
				Exception ex = null;
				try
				{
					action();
				}
				catch (Exception e)
				{
					ex = e;
				}

				if (ex != null) tcs.SetException(ex);
				else tcs.SetResult(0);
			});
			return tcs.Task;
		}

		/// <summary>
		/// Reads the 32-bit value written by SetRunningInstanceHWnd; this is 0 when no value exists
		/// or after the window closed, and CreateSubKey creates the key if missing.
		/// </summary>
		public static nint GetRunningInstanceHWnd()
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Ixtelin\\MelraZo", false))
			{
				int hWndInt32 = (int)key.GetValue("CurrentHWnd", 0);
				return new IntPtr(hWndInt32);
			}
		}

		private void MainWindow_OnVisibleChanged(object sender, WndVisibleArgs e)
		{
			if (e.IsVisible) RefreshLog();
		}

		/// <summary>
		/// Unticking Pause flushes what accumulated while paused, unless a delayed flush is already
		/// pending.
		/// </summary>
		void OnLogPauseValueChanged(bool value)
		{
			IsLogPause = value;
			if (IsVisible && !value && !_isLogBusy) RefreshLog();
		}

		/// <summary>
		/// Registers a class named from the assembly and type names, then creates the window;
		/// RegisterClassEx fails on an already registered name, so a second call throws
		/// Win32Exception.
		/// </summary>
		nint CreateWindow()
		{
			nint hInst = Process.GetCurrentProcess().Handle;
			_icon = GetIcon();
			nint hIcon = _icon?.Handle ?? IntPtr.Zero;

			string className = string.Concat(Assembly.GetExecutingAssembly().GetName().Name, "_", GetType().Name);

			//Create a new window class
			var wndClsEx = new WNDCLASSEX();
			wndClsEx.cbSize = (uint)Marshal.SizeOf<WNDCLASSEX>();
			wndClsEx.style = ClassStyles.HorizontalRedraw | ClassStyles.VerticalRedraw;
			wndClsEx.lpfnWndProc = _wndProc = WndProc;
			wndClsEx.cbClsExtra = 0;
			wndClsEx.cbWndExtra = 0;
			wndClsEx.hInstance = hInst;
			wndClsEx.hIcon = hIcon;
			wndClsEx.hCursor = Win32.LoadCursor(IntPtr.Zero, 32512); // Arrow cursor
			wndClsEx.hbrBackground = Win32.GetStockObject(StockObjects.WHITE_BRUSH);
			wndClsEx.lpszMenuName = null;
			wndClsEx.lpszClassName = className;

			ushort atom = Win32.RegisterClassEx(ref wndClsEx);
			if (atom == 0)
			{
				throw new Win32Exception();
			}

			// int.MinValue has the bit pattern of CW_USEDEFAULT, so the system chooses the
			// position.
			nint hWnd = Win32.CreateWindowEx(WSEX.WS_EX_OVERLAPPEDWINDOW, new IntPtr(atom), "MelraZo", WS.WS_OVERLAPPEDWINDOW,
				int.MinValue, int.MinValue, 1024, 640, IntPtr.Zero, IntPtr.Zero, hInst, IntPtr.Zero);


			if (hWnd == IntPtr.Zero)
			{
				throw new Win32Exception();
			}

			HWnd = hWnd;
			return hWnd;
		}

		/// <summary>
		/// An OnWndProc handler can set Handle to return its own value; otherwise handled messages
		/// still fall through to DefWindowProc, which turns WM_CLOSE into WM_DESTROY and thus
		/// PostQuitMessage.
		/// </summary>
		nint WndProc(nint hWnd, uint msg, nint wParam, nint lParam)
		{
			var args = new WndProcArgs(hWnd, msg, wParam, lParam);
			OnWndProc?.Invoke(this, args);
			if (args.Handle) return args.Return;

			switch ((WM)msg)
			{
				case WM.CREATE:
				{
					Win32.GetClientRect(hWnd, out RECT rect);
					// The checkbox occupies the top 25 pixels, and the edit starts 30 pixels down;
					// WM_SIZE repeats the edit geometry.
					_hLogPause = CreateCheck(hWnd, IDB_LOG_PAUSE, rect.Left + 5, rect.Top, 100, 25, "Pause");
					_hLog = CreateEdit(hWnd, IDB_LOG, rect.Left + 5, rect.Top + 30, rect.Width - 5, rect.Height - 30, "Consolas", 10);
					break;
				}

				case WM.SETFOCUS:
				{
					break;
				}

				case WM.SIZE:
				{
					Win32.GetClientRect(hWnd, out RECT rect);
					Win32.MoveWindow(_hLog, rect.Left + 5, rect.Top + 30, rect.Width - 5, rect.Height - 30, true);
					break;
				}

				case WM.SHOWWINDOW:
				{
					// A nonzero wParam means the window is being shown.
					_isHide = wParam == IntPtr.Zero;
					OnVisibleChanged?.Invoke(this, new WndVisibleArgs(IsVisible));
					OnStateChanged?.Invoke(this, new WndStateArgs(State));
					break;
				}

				case WM.WINDOWPOSCHANGED:
				{
					var wndPlacement = new WINDOWPLACEMENT();
					wndPlacement.Length = Marshal.SizeOf<WINDOWPLACEMENT>();
					if (!Win32.GetWindowPlacement(hWnd, ref wndPlacement)) throw new Win32Exception();

					var lastState = State;
					_showCmd = wndPlacement.ShowCmd;
					if (State != lastState) OnStateChanged?.Invoke(this, new WndStateArgs(State));
					break;
				}

				case WM.COMMAND:
				{
					// The low word of wParam is the child control id given at creation.
					int pId = (int)wParam & 0xffff;
					switch (pId)
					{
						case IDB_LOG_PAUSE:
						{
							// BM_GETCHECK returns 1 for a checked box.
							bool isLogPause = Win32.SendMessage(_hLogPause, WM.BM_GETCHECK, IntPtr.Zero, IntPtr.Zero) == 1;
							OnLogPauseValueChanged(isLogPause);
							break;
						}
					}
					break;
				}

				case WM.CT_INVOKE_DISPATCH:
				{
					InvokeDispatchAction();
					break;
				}

				case WM.CLOSE:
				{
					// Handlers run before the flag is set, so they still see IsClosed false.
					OnClosing?.Invoke(this, EventArgs.Empty);
					Volatile.Write(ref _isClosed, 1);
					SetRunningInstanceHWnd(IntPtr.Zero);
					break;
				}

				case WM.DESTROY:
				{
					Win32.PostQuitMessage(0);
					break;
				}
			}

			return Win32.DefWindowProc(hWnd, (WM)msg, wParam, lParam);
		}

		/// <summary>
		/// Does nothing on an empty queue; an exception from a DispatchPost action propagates into
		/// WndProc.
		/// </summary>
		void InvokeDispatchAction()
		{
			Action action = null;
			lock (_dispatchActions)
			{
				if (_dispatchActions.Count > 0) action = _dispatchActions.Dequeue();
			}
			if (action == null) return;
			action();
		}

		/// <summary>
		/// Adds these message ids to the UIPI filter so that lower-integrity processes can post
		/// them to this window.
		/// </summary>
		static void AllowCustomMessage(nint hWnd)
		{
			Win32.ChangeWindowMessageFilter((uint)WM.CT_INVOKE_DISPATCH, MSGFLT.ADD);
			Win32.ChangeWindowMessageFilter(32770u, MSGFLT.ADD);
			Win32.ChangeWindowMessageFilter(32772u, MSGFLT.ADD);
			Win32.ChangeWindowMessageFilter(32773u, MSGFLT.ADD);
		}

		static void SetRunningInstanceHWnd(nint hWnd)
		{
			using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\Ixtelin\\MelraZo", true))
			{
				key.SetValue("CurrentHWnd", (int)hWnd);
			}
		}

		/// <summary>
		/// Takes the first manifest resource whose name ends with AppIcon.ico; returns null if
		/// none, and the class then gets a zero icon.
		/// </summary>
		static Icon GetIcon()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();

			string res = assembly.GetManifestResourceNames().FirstOrDefault(str => str.EndsWith("AppIcon.ico"));
			if (string.IsNullOrEmpty(res)) return null;

			Stream stream = assembly.GetManifestResourceStream(res);
			return new Icon(stream);
		}

		/// <summary>
		/// The id becomes the control id that WM_COMMAND reports; returns zero without creating
		/// anything when there is no owner.
		/// </summary>
		static nint CreateCheck(nint hwndOwner, int id, int x, int y, int width, int height, string text)
		{
			if (hwndOwner == IntPtr.Zero) return IntPtr.Zero;

			//get the owner window's HINSTANCE
			nint hInstance = Win32.GetWindowLong(hwndOwner, GetWindowLongOffsets.GWL_HINSTANCE);
			if (hInstance == IntPtr.Zero) throw new Win32Exception();

			nint hwnd = Win32.CreateWindowEx(WSEX.WS_EX_LEFT, "BUTTON", text, WS.WS_CHILD | WS.WS_VISIBLE | WS.ES_CENTER | WS.ES_RIGHT,
				x, y, width, height, hwndOwner, new IntPtr(id), hInstance, IntPtr.Zero);

			if (hwnd == IntPtr.Zero) throw new Win32Exception();

			return hwnd;
		}

		static nint CreateEdit(nint hwndOwner, int id, int x, int y, int width, int height, string fontFamily, int fontSize)
		{
			if (hwndOwner == IntPtr.Zero) return IntPtr.Zero;

			//get the owner window's HINSTANCE
			nint hInstance = Win32.GetWindowLong(hwndOwner, GetWindowLongOffsets.GWL_HINSTANCE);
			if (hInstance == IntPtr.Zero) throw new Win32Exception();

			nint hwnd = Win32.CreateWindowEx(WSEX.WS_EX_LEFT, "EDIT", "", WS.WS_CHILD | WS.WS_VISIBLE | WS.WS_VSCROLL | WS.ES_MULTILINE | WS.ES_AUTOVSCROLL | WS.ES_READONLY,
				x, y, width, height, hwndOwner, new IntPtr(id), hInstance, IntPtr.Zero);

			if (hwnd == IntPtr.Zero) throw new Win32Exception();

			// Makes the edit control hold the same number of characters as the buffer limit.
			Win32.SendMessage(hwnd, WM.EM_LIMITTEXT, new IntPtr(EditMaxLen), IntPtr.Zero); //URLが連続して入ることがあるので多めに確保しておく

			if (!string.IsNullOrEmpty(fontFamily))
			{
				if (fontSize <= 0) fontSize = 10;
				// ToHfont creates a separate GDI font, which the edit control keeps using after
				// the managed Font is disposed.
				using (Font font = new Font(fontFamily, fontSize))
				{
					Win32.SendMessage(hwnd, WM.SETFONT, font.ToHfont(), IntPtr.Zero);
				}
			}

			return hwnd;
		}

		/// <summary>
		/// When appending would exceed the limit, it removes at least half the existing text, e.g.
		/// len 29000 + 2000 gives diff 1000, but cut = max(14500, 1000) = 14500 chars from the
		/// start.
		/// </summary>
		static void EditAppend(nint hEdit, string text)
		{
			if (hEdit == IntPtr.Zero) return;

			int len = Win32.GetWindowTextLength(hEdit);
			if (len > 0 && len + text.Length > EditMaxLen)
			{
				int diff = len + text.Length - EditMaxLen;
				int cutLen = Math.Min(len, diff);
				int cut = Math.Max(len / 2, cutLen); //長すぎるときは半分削除してから操作する
				Win32.SendMessage(hEdit, WM.EM_SETSEL, IntPtr.Zero, new IntPtr(cut));
				Win32.SendMessage(hEdit, WM.EM_REPLACESEL, IntPtr.Zero, IntPtr.Zero);
				len = Win32.GetWindowTextLength(hEdit);
			}

			// An empty selection at the end makes EM_REPLACESEL insert rather than overwrite.
			Win32.SendMessage(hEdit, WM.EM_SETSEL, new IntPtr(len), new IntPtr(len));

			// SendMessage returns only after the edit control has copied the UTF-16 buffer, so
			// freeing it right after is in order.
			nint textPtr = Marshal.StringToHGlobalUni(text);
			try
			{
				Win32.SendMessage(hEdit, WM.EM_REPLACESEL, IntPtr.Zero, textPtr);
			}
			finally
			{
				Marshal.FreeHGlobal(textPtr);
			}
		}
	}
}
