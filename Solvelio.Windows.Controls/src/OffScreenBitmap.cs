/*
 * Provides an off-screen drawing surface in one of two forms. On Pocket PC it builds a 16-bit
 * RGB565 top-down DIB whose pixel memory is reserved and then committed with VirtualAlloc and
 * wrapped into a GDI bitmap with CreateBitmapFromPointer, so HBitmap, Scan0 and Stride are valid
 * as soon as the constructor returns. On other platforms it holds a managed Bitmap, and Scan0 and
 * Stride come from BitmapData only between Lock and Unlock. Dispose tears down in a fixed order:
 * unlock and dispose the managed bitmap, delete the GDI object, decommit the pixel pages, then
 * release the reservation.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace Solvelio.Windows.Controls
{
    /// <summary>
    /// 表示离屏位图.
    /// </summary>
    internal class OffScreenBitmap : IDisposable
    {
        #region 结构
        /// <summary>
        /// 定义位图信息.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAPINFO
        {
            /// <summary>
            /// 位图数据信息头.
            /// </summary>
            public BITMAPINFOHEADER bmiHeader;

            /// <summary>
            /// 红色通道掩码.
            /// </summary>
            public Int32 mask1;

            /// <summary>
            /// 绿色通道掩码.
            /// </summary>
            public Int32 mask2;

            /// <summary>
            /// 蓝色通道掩码.
            /// </summary>
            public Int32 mask3;
        }

        /// <summary>
        /// 定义Windows位图信息头.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct BITMAPINFOHEADER
        {
            /// <summary>
            /// 信息头结构的字节大小.
            /// </summary>
            public Int32 biSize;

            /// <summary>
            /// 位图宽度.
            /// </summary>
            public Int32 biWidth;

            /// <summary>
            /// 位图高度.
            /// 为负值时，扫描行排列以顶部为始.
            /// </summary>
            public Int32 biHeight;

            /// <summary>
            /// 位平面数量.
            /// </summary>
            public Int16 biPlanes;

            /// <summary>
            /// 像素位数.
            /// </summary>
            public Int16 biBitCount;

            /// <summary>
            /// 数据压缩类型.
            /// </summary>
            public Int32 biCompression;

            /// <summary>
            /// 图像大小.
            /// </summary>
            public Int32 biSizeImage;

            /// <summary>
            /// XPels/米=XDPI/(0.0254米/英寸).
            /// </summary>
            public Int32 biXPelsPerMeter;

            /// <summary>
            /// YPels/米=YDPI/(0.0254米/英寸).
            /// </summary>
            public Int32 biYPelsPerMeter;

            /// <summary>
            /// 需要使用的颜色图项数.
            /// </summary>
            public Int32 biClrUsed;

            /// <summary>
            /// 重要的颜色项数.
            /// </summary>
            public Int32 biClrImportant;
        }
        #endregion

        #region 常量
        /// <summary>
        /// Tells the DIB header that the three channel masks in BITMAPINFO follow it.
        /// </summary>
        private const Int32 BI_BITFIELDS = 3;
        private const Int32 MEM_COMMIT = 0x1000;
        private const Int32 MEM_DECOMMIT = 0x4000;
        private const Int32 MEM_RELEASE = 0x8000;
        private const Int32 MEM_RESERVE = 0x2000;
        private const Int32 PAGE_NOACCESS = 0x1;
        private const Int32 PAGE_READWRITE = 0x4;
        /// <summary>
        /// Smallest reservation made, 32 × 65536 = 2,097,152 bytes; larger images are rounded up to
        /// whole PAGE_SIZE units instead.
        /// </summary>
        private const Int32 MIN_RESERVESIZE = 32 * 64 * 1024;    /*2M*/
        /// <summary>
        /// Rounding unit for reservations larger than MIN_RESERVESIZE.
        /// </summary>
        private static Int32 PAGE_SIZE = 64 * 1024;
        #endregion

        #region 外方法
        /// <summary>
        /// 根据指定的BITMAPINFO结构、步幅、已知数据，创建GDI位图对象.
        /// </summary>
        /// <param name="pbmi">描述设备无关位图信息.</param>
        /// <param name="iStride">指定位图的每个扫描线的大小.</param>
        /// <param name="pvBits">指定数据的地址.</param>
        [DllImport("coredll.dll", EntryPoint = "CreateBitmapFromPointer", CharSet = CharSet.Unicode)]
        private static extern IntPtr CreateBitmapFromPointer(ref BITMAPINFO pbmi, Int32 iStride, IntPtr pvBits);

        /// <summary>
        /// 删除GDI对象.
        /// </summary>
        /// <param name="hObject">GDI对象句柄.</param>
        /// <returns>成功则返回<c>true</c>，否则返回<c>false</c>.</returns>
        [DllImport("coredll.dll", EntryPoint = "DeleteObject", CharSet = CharSet.Unicode)]
        private static extern Boolean DeleteObject(IntPtr hObject);

        /// <summary>
        /// 申请虚拟内存.
        /// </summary>
        /// <param name="lpAddress">要分配的内存区域的地址，系统按64KB对齐。如果传递NULL，系统将为你选定地址.</param>
        /// <param name="dwSize">分配大小.</param>
        /// <param name="flAllocationType">内存的分配类型MEM_RESERVE|MEM_COMMIT.</param>
        /// <param name="flProtect">保护方式PAGE_READWRITE.</param>
        /// <returns>返回被分配内存的基地址.</returns>
        [DllImport("coredll.dll", EntryPoint = "VirtualAlloc", CharSet = CharSet.Unicode)]
        private static extern IntPtr VirtualAlloc(IntPtr lpAddress, Int32 dwSize, Int32 flAllocationType, Int32 flProtect);

        /// <summary>
        /// 释放虚拟内存.
        /// </summary>
        /// <param name="lpAddress">要释放的内存区域的地址..</param>
        /// <param name="dwSize">需要释放的大小（以字节为单位）.</param>
        /// <param name="dwFreeType">解除分配操作的类型.</param>
        /// <returns>成功则返回<c>true</c>，否则返回<c>false</c>.</returns>
        [DllImport("coredll.dll", EntryPoint = "VirtualFree", CharSet = CharSet.Unicode)]
        private static extern Boolean VirtualFree(IntPtr lpAddress, Int32 dwSize, Int32 dwFreeType);
        #endregion

        #region 字段
        private Bitmap m_image;
        private BitmapData m_bitmapData;

        // 由native创建GDI位图，因此使用"CreateBitmapFromPointer"进行手动创建.
        private IntPtr m_hBitmap = IntPtr.Zero;      // GDI位图句柄.
        private IntPtr m_pVirtMem = IntPtr.Zero;     // CE系统下保留的虚拟内存基地址.
        private IntPtr m_scan0 = IntPtr.Zero;        // 图像数据头指针，这里是传给CreateBitmapFromPointer的pvBits参数.
        /// <summary>
        /// Set only on the Pocket PC path; Width and Height fall back to it when there is no
        /// managed bitmap.
        /// </summary>
        private Size m_size = Size.Empty;
        /// <summary>
        /// Makes a second Dispose call, explicit or from the finalizer, do nothing.
        /// </summary>
        private Boolean m_bDisposed;
        /// <summary>
        /// Bytes committed for pixels (height × stride); the same count is passed back when
        /// decommitting.
        /// </summary>
        private Int32 m_imageSize;
        /// <summary>
        /// Bytes per scan line, rounded up to a multiple of 4.
        /// </summary>
        private Int32 m_stride;
        #endregion

        #region 构造与析构
        /// <summary>
        /// 初始化使用指定大小的位图<see cref="OffScreenBitmap"/>。类的新实例.
        /// </summary>
        /// <param name="width">位图宽度.</param>
        /// <param name="height">位图高度.</param>
        public OffScreenBitmap(Int32 width, Int32 height)
        {
            // Picks the native DIB path or the managed Bitmap path; the fields each path leaves
            // unset stay zero or null and the properties account for that.
            if (Platform.IsPocketPC)
            {
                this.m_size = new Size(width, height);

                Int16 biBitCount = 16;
                // + binds tighter than &, so the bit count is rounded up to 32 bits. Width 100
                // gives 1600 bits, 200 bytes; width 101 gives 1616+31=1647, masked to 1632 bits,
                // 204 bytes.
                m_stride = (width * biBitCount + 31 & ~31) / 8;     // 计算Bitmap每行需要的内存大小，是DWORD对齐的.

                // The new struct starts zeroed, so the DPI fields stay 0; the negative height set
                // below makes row 0 the top row at Scan0.
                BITMAPINFO bmi = new BITMAPINFO();
                // Bitmap的头部格式.
                bmi.bmiHeader.biSize = Marshal.SizeOf(typeof(BITMAPINFOHEADER));

                // 位图宽度.
                bmi.bmiHeader.biWidth = width;

                // 位图高度.
                bmi.bmiHeader.biHeight = -height;

                // 位图位面数，固定值1.
                bmi.bmiHeader.biPlanes = 1;

                // 位图位数，16位的话用5,6,5方式存储.
                bmi.bmiHeader.biBitCount = biBitCount;

                // 图像数据需要的大小，仅位图经压缩后才有效.
                bmi.bmiHeader.biSizeImage = height * m_stride;

                // 索引颜色数.
                bmi.bmiHeader.biClrUsed = 0;

                // 对显示图像起重要作用的颜色索引值数，为0时所有颜色都很重要.
                bmi.bmiHeader.biClrImportant = 0;

                // 数据压缩类型，为BITFIELDS表示有3位掩码，供DIB解码器用.
                bmi.bmiHeader.biCompression = BI_BITFIELDS;

                // 如果biCompression为BI_BITFIELDS，16位定义如下.
                bmi.mask1 = 0xF800;
                // Green occupies the 6 middle bits (bits 5–10), red the top 5 bits above it.
                bmi.mask2 = 0x7E0;
                // Blue occupies the low 5 bits, completing the 5-6-5 layout of each 16-bit pixel.
                bmi.mask3 = 0x1F;

                // The reservation is sized from the image byte count, then adjusted to the rules
                // below.
                Int32 nAlloc = bmi.bmiHeader.biSizeImage;

                // 用页的整数倍来分配内存.
                if (nAlloc > MIN_RESERVESIZE)
                {
                    // Rounds up to a whole 64 KB unit: 3,000,000 bytes is 45 units plus a
                    // remainder, so 46 × 65536 = 3,014,656 bytes are reserved.
                    nAlloc = (nAlloc % PAGE_SIZE) == 0 ? nAlloc : (((nAlloc / PAGE_SIZE) + 1) * PAGE_SIZE);
                }

                // Small images get the 2 MB floor: 240×320 at stride 480 needs 153,600 bytes but
                // reserves 2,097,152. Exactly 2 MB passes both checks unchanged.
                if (nAlloc < MIN_RESERVESIZE)
                {
                    nAlloc = MIN_RESERVESIZE;
                }

                // 分配虚拟内存.
                this.m_pVirtMem = VirtualAlloc(IntPtr.Zero, nAlloc, MEM_RESERVE, PAGE_NOACCESS);
                // The reservation is address space only (MEM_RESERVE, PAGE_NOACCESS); a zero
                // return means it could not be made.
                if (this.m_pVirtMem == IntPtr.Zero)
                {
                    throw new OutOfMemoryException("Reserve pages.");
                }

                // Only the image bytes are committed, starting at the reservation base, and that
                // read/write address becomes the pixel buffer handed to CreateBitmapFromPointer.
                this.m_imageSize = bmi.bmiHeader.biSizeImage;
                this.m_scan0 = VirtualAlloc(this.m_pVirtMem, this.m_imageSize, MEM_COMMIT, PAGE_READWRITE);
                // If the commit fails, the reservation stays recorded in m_pVirtMem, where Dispose
                // releases it.
                if (this.m_scan0 == IntPtr.Zero)
                {
                    throw new OutOfMemoryException("Commit pages.");
                }

                // 创建位图.
                m_hBitmap = CreateBitmapFromPointer(ref bmi, this.m_stride, this.m_scan0);
            }
            else
            {
                // Used only by the fallback below: RGB565 on Windows CE, 24-bit RGB elsewhere.
                PixelFormat format = (Environment.OSVersion.Platform == PlatformID.WinCE) ? PixelFormat.Format16bppRgb565 : PixelFormat.Format24bppRgb;

                // Tries the default-format constructor first and retries with the explicit format
                // only if that one runs out of memory.
                try
                {
                    this.m_image = new Bitmap(width, height);
                }
                catch (OutOfMemoryException)
                {
                    this.m_image = new Bitmap(width, height, format);
                }
            }
        }
        #endregion

        /// <summary>
        /// 释放由GDI+对象使用的所有资源.
        /// </summary>
        public void Dispose()
        {
            // Frees managed and native resources together.
            this.Dispose(true);

            // Stops the finalizer from running the teardown again after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// 释放由GDI+对象使用的所有资源.
        /// </summary>
        /// <param name="disposing"><c>true</c>释放所有GDI+加载以及由托管资源占用的系统资源；<c>false</c>则只释放非托管资源.</param>
        protected virtual void Dispose(Boolean disposing)
        {
            if (this.m_bDisposed == false)
            {
                // The managed Bitmap is touched only on the explicit path, because during
                // finalization it may already have been finalized itself.
                if (disposing && this.m_image != null)
                {
                    if (this.m_bitmapData != null)
                    {
                        // A bitmap still locked by Lock is unlocked before it is disposed.
                        this.m_image.UnlockBits(this.m_bitmapData);
                    }

                    this.m_image.Dispose();
                }

                // Native resources are freed on both paths. The GDI object goes first because it
                // points into the pages that are decommitted next.
                if (this.m_hBitmap != IntPtr.Zero)
                {
                    DeleteObject(this.m_hBitmap);
                }

                if (this.m_scan0 != IntPtr.Zero)
                {
                    // Decommits exactly the bytes committed in the constructor, starting at the
                    // pixel address.
                    VirtualFree(this.m_scan0, this.m_imageSize, MEM_DECOMMIT);
                }

                // 释放保留的虚拟内存.
                if (this.m_pVirtMem != IntPtr.Zero)
                {
                    // MEM_RELEASE takes the reservation base and a size of 0 to free the whole
                    // range reserved in the constructor.
                    VirtualFree(this.m_pVirtMem, 0, MEM_RELEASE);
                }

                // Set after cleanup, so a later call skips all of the above.
                this.m_bDisposed = true;
            }
        }

        /// <summary>
        /// 析构函数.
        /// </summary>
        ~OffScreenBitmap()
        {
            // The finalizer frees only native handles and memory.
            this.Dispose(false);
        }

        /// <summary>
        /// 锁定离屏位图区域.
        /// </summary>
        public void Lock()
        {
            // Does nothing on the Pocket PC path, where the pixel memory is always accessible;
            // otherwise it locks the whole bitmap read/write as RGB565.
            if (this.m_image != null)
            {
                this.m_bitmapData = m_image.LockBits(new Rectangle(0, 0, m_image.Width, m_image.Height), ImageLockMode.ReadWrite, PixelFormat.Format16bppRgb565);
            }
        }

        /// <summary>
        /// 解除锁定离屏位图区域.
        /// </summary>
        public void Unlock()
        {
            // Unlocks only if a lock is held, so calling it twice or without Lock is harmless.
            if (this.m_image != null && this.m_bitmapData != null)
            {
                this.m_image.UnlockBits(this.m_bitmapData);
            }

            // Clearing the data makes Scan0 and Stride fall back to the native fields.
            this.m_bitmapData = null;
        }

        /// <summary>
        /// 返回GDI位图对象.
        /// </summary>
        public IntPtr HBitmap
        {
            // Zero on the managed path, since no GDI bitmap is created there.
            get { return this.m_hBitmap; }
        }

        /// <summary>
        /// 返回位图高度.
        /// </summary>
        /// <returns>位图高度.</returns>
        public Int32 Height
        {
            get
            {
                if (this.m_image != null)
                {
                    // The managed bitmap's own size takes precedence when it exists.
                    return this.m_image.Height;
                }

                // Only the Pocket PC path sets m_size; otherwise this is 0.
                return this.m_size.Height;
            }
        }

        /// <summary>
        /// 返回<see cref="System.Drawing.Bitmap"/>对象.
        /// </summary>
        public Bitmap Image
        {
            // Null on the Pocket PC path.
            get { return this.m_image; }
        }

        /// <summary>
        /// 返回<see cref="OffScreenBitmap"/>是否已释放.
        /// </summary>
        public Boolean IsDisposed
        {
            get { return this.m_bDisposed; }
        }

        /// <summary>
        /// 返回Scan0位图（也就是像素的地址指针）.
        /// </summary>
        public IntPtr Scan0
        {
            get
            {
                // While locked, returns the pointer from LockBits.
                if (this.m_bitmapData != null)
                {
                    return this.m_bitmapData.Scan0;
                }

                // Unlocked, returns the committed native buffer; on the managed path this is zero.
                return this.m_scan0;
            }
        }

        /// <summary>
        /// 返回位图步幅.
        /// </summary>
        public Int32 Stride
        {
            get
            {
                // While locked, the stride reported by LockBits wins.
                if (this.m_bitmapData != null)
                {
                    return this.m_bitmapData.Stride;
                }

                // Unlocked, returns the computed DWORD-aligned stride, which is 0 on the managed
                // path.
                return this.m_stride;
            }
        }

        /// <summary>
        /// 返回位图宽带.
        /// </summary>
        /// <returns>位图宽度.</returns>
        public Int32 Width
        {
            get
            {
                // As with Height, prefers the managed bitmap's width.
                if (this.m_image != null)
                {
                    return this.m_image.Width;
                }

                // Falls back to the width stored on the Pocket PC path.
                return this.m_size.Width;
            }
        }
    }
}
