/*
 * Builds PDF output with iTextSharp. A large landscape document is created and opened; then
 * paragraphs in a SimSun font, scaled images and whole pages copied from other PDFs are added to
 * it, with each image and each imported page on its own page. Images are fitted into a container
 * box by GetPercentage, which picks one uniform scale factor. In container mode the same box also
 * centres the image, and the resulting coordinates are written back into the PdfImage. A second
 * path stamps images onto page 1 of an existing PDF and flattens its form.
 * CanvasContainerRectangle and PdfImage only carry the sizes, positions and bytes these methods
 * read.
 */
using System;
using System.Collections.Generic;
using iTextSharp.text.pdf;
using iTextSharp.text;
using System.IO;

namespace ixtaLix.Utils
{
    public class utITextSharp
    {
        /// <summary>
        /// 获取字体
        /// </summary>
        /// <returns></returns>
        public static iTextSharp.text.Font GetFont()
        {
            // Points at the SimSun TrueType collection in the Windows font folder. The ",0" suffix
            // picks the first face in the collection, and the path depends on the windir
            // environment variable being set.
            string file = System.Environment.GetEnvironmentVariable("windir") + "\\Fonts\\simsun.ttc,0";
            // Identity-H is the horizontal Unicode encoding, so Chinese text maps straight to
            // glyphs. False means the font is not embedded, so a reader needs the font installed
            // or a substitute.
            BaseFont bfChinese = BaseFont.CreateFont(file, "Identity-H", false);
            // A 9-point size. A new BaseFont and Font are built on every call, including once per
            // InsertText call.
            return new Font(bfChinese, 9);
        }
        /// <summary>
        /// 创建PDF文档
        /// </summary>
        /// <param name="pdfFilePath"></param>
        /// <returns></returns>
        public static Document CreatePdfDocument(string pdfFilePath)
        {
            // Page size in PDF points (1/72 inch): 1660 wide by 1000 high, a landscape page far
            // larger than A4.
            Rectangle pageSize = new Rectangle(1660f, 1000f);
            Document doc = new Document(pageSize);

            // Binds a writer to the document and creates or overwrites the file at pdfFilePath.
            // The writer is not handed back to the caller.
            PdfWriter pdfWriter = PdfWriter.GetInstance(doc, new FileStream(pdfFilePath, FileMode.Create));
            // Content can only be added to an open document. Callers get it ready for InsertText
            // and InsertImage, and closing it is what finishes the file.
            doc.Open();

            return doc;
        }
        /// <summary>
        /// 写入文本
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="sText"></param>
        /// <returns></returns>
        public static bool InsertText(Document doc, string sText)
        {
            Font digestFont = GetFont();
            // Passes back Document.Add's result unchanged.
            return doc.Add(new Paragraph(sText, digestFont));
        }
        /// <summary>
        /// 插入图像文件
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="imgDesc"></param>
        /// <param name="imgBytes"></param>
        /// <returns></returns>
        public static bool InsertImage(Document doc, string imgDesc, byte[] imgBytes)
        {
            try
            {
                bool bIsOk = true;
                Image img = Image.GetInstance(imgBytes);
                img.ScalePercent(24f);
                img.Alignment = Element.ALIGN_MIDDLE;
                float percentage = 0f;
                // A fixed 600 by 800 box at the origin, used only to compute the scale. It is not
                // the page size.
                CanvasContainerRectangle rectContainer = new CanvasContainerRectangle(0f, 0f, 600f, 800f);
                // ScalePercent takes a percentage, hence the multiplication by 100. Example: a
                // 1200 by 1600 image gives 0.5, so it is drawn at 600 by 800.
                percentage = GetPercentage(img.Width, img.Height, rectContainer);
                img.ScalePercent(percentage * 100f);
                // Each image starts a new page. The caption is added before the image so that it
                // appears above it.
                doc.NewPage();
                //写入文本
                if (!string.IsNullOrEmpty(imgDesc))
                {
                    InsertText(doc, imgDesc);
                }
                bIsOk = doc.Add(img);
                return bIsOk;
            }
            catch (Exception e)
            {
                // Any failure, such as bytes that are not a readable image, is logged and reported
                // as false.
                telleTo.WorkLog.Trace(e);
            }
            return false;
        }
        /// <summary>
        /// 内容合并PDF文件
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="pdfWriter"></param>
        /// <param name="pdfBytes"></param>
        /// <returns></returns>
        public static bool MergePDFFile(Document doc,PdfWriter pdfWriter,byte[] pdfBytes )
        {
            try
            {
                // Imported pages are drawn on this writer's direct content. The writer must
                // therefore be the one bound to doc, and doc must already be open.
                PdfContentByte pdfContent = pdfWriter.DirectContent;
                PdfReader pdfRead = new PdfReader(pdfBytes);
                int iPageCount = pdfRead.NumberOfPages;

                // PdfReader page numbers start at 1, so the loop runs from 1 through NumberOfPages
                // inclusive.
                for (int j = 1; j <= iPageCount; j++)
                {
                    // Each source page gets its own page in the output document.
                    doc.NewPage();
                    PdfImportedPage page = pdfWriter.GetImportedPage(pdfRead, j);
                    // The source page is placed at its own size, unscaled, with its lower-left
                    // corner at the page origin.
                    pdfContent.AddTemplate(page, 0f, 0f);
                }
                // The imported pages are written out, so the reader can be let go.
                pdfWriter.FreeReader(pdfRead);
                pdfRead.Close();
                return true;
            }
            catch (Exception e)
            {
                // Any failure, such as bytes that are not a valid PDF, is logged and returns
                // false. Pages already drawn before the failure stay in the document.
                telleTo.WorkLog.Trace(e);
            }
            return false;
        }

        #region 生成PDF表单内嵌图片
        /// <summary>                                   
        /// 添加Pdf内嵌图片                              
        /// </summary>                                  
        private static bool PutImages(Document doc, PdfImage pdfImage)
        {
            try
            {
                iTextSharp.text.Image img = null;
                // With no bytes there is no image. Nothing is added, and the method still returns
                // true.
                if(pdfImage.ImgBytes != null)
                {
                    img = iTextSharp.text.Image.GetInstance(new MemoryStream(pdfImage.ImgBytes));
                }
                if (img != null)
                {
                    if (pdfImage.ScaleParent)//按照容器等比例
                    {
                        // ContainerRect must be set in this mode. A null one throws here, which is
                        // logged and returns false.
                        CanvasContainerRectangle containerRect = pdfImage.ContainerRect;
                        //计算等比例
                        float percentage =0f;
                        percentage = GetPercentage(img.Width, img.Height, containerRect);
                        img.ScalePercent(percentage * 100f);
                        // Centres the scaled image in the container and overwrites the caller's
                        // AbsoluteX and AbsoluteY. img.Width is the unscaled width, so multiplying
                        // it by percentage gives the drawn width. Example: a container at (10, 20)
                        // sized 600 by 800 and a 1000 by 1100 image give 0.6 and a 600 by 660
                        // image, so X = 10 and Y = (800 - 660) / 2 + 20 = 90.
                        pdfImage.AbsoluteX = (containerRect.RectWidth - (img.Width * percentage)) / 2 + containerRect.StartX;
                        pdfImage.AbsoluteY = (containerRect.RectHeight - (img.Height * percentage)) / 2 + containerRect.StartY;
                    }
                    else
                    {
                        // Without container scaling, the image is shrunk or enlarged to fit within
                        // FitWidth by FitHeight, keeping its aspect ratio. It is then placed with
                        // its lower-left corner at the given coordinates.
                        img.ScaleToFit(pdfImage.FitWidth, pdfImage.FitHeight);
                    }
                    img.SetAbsolutePosition(pdfImage.AbsoluteX, pdfImage.AbsoluteY);
                    // An image with an absolute position is drawn at those coordinates on the
                    // current page instead of flowing with the text.
                    doc.Add(img);
                }
                return true;
            }
            catch (Exception ex)
            {
                telleTo.WorkLog.Trace(ex);
            }
            finally
            {

            }
            return false;
        }

        /// <summary>                                   
        /// 添加Pdf内嵌图片                              
        /// </summary>                                  
        private void PutImages(string tempFilePath,string createdPdfPath,List<PdfImage> pdfImages)        
        {
            PdfReader pdfReader = null;
            PdfStamper pdfStamp = null;
            try
            {
                // Reads the template PDF. The stamper below writes a modified copy to
                // createdPdfPath, creating or overwriting it.
                pdfReader = new PdfReader(tempFilePath);                            

                pdfStamp = new PdfStamper(pdfReader,new FileStream(createdPdfPath,FileMode.Create));                             

                // Over-content is drawn above the page's existing content. Every image goes on
                // page 1, however many pages the template has.
                PdfContentByte overContent = pdfStamp.GetOverContent(1); //插入第一页的内容

                //循环插入图片
                foreach (PdfImage pdfImage in pdfImages)                         
                {
                    iTextSharp.text.Image img = null;
                    string imgUrl = pdfImage.ImageUrl;
                    // Only entries whose ImageUrl starts with "http" and that carry ImgBytes are
                    // drawn; the URL is never fetched, and the bytes are used instead. Other
                    // entries leave img null and are skipped. A null ImageUrl throws at this
                    // check.
                    if (!imgUrl.StartsWith("http"))
                    {
                    }
                    else
                    {
                        if(pdfImage.ImgBytes != null)
                        {
                            img = iTextSharp.text.Image.GetInstance(new MemoryStream(pdfImage.ImgBytes));    
                        }
                    }
                    if (img != null)
                    {
                        if (pdfImage.ScaleParent)//按照容器等比例
                        {
                            CanvasContainerRectangle containerRect = pdfImage.ContainerRect;
                            //计算等比例
                            float percentage = 0f;
                            percentage = GetPercentage(img.Width, img.Height, containerRect);
                            img.ScalePercent(percentage * 100f);
                            // Same centring as the static overload, again written back into the
                            // caller's pdfImage.
                            pdfImage.AbsoluteX = (containerRect.RectWidth - (img.Width * percentage)) / 2 + containerRect.StartX;
                            pdfImage.AbsoluteY = (containerRect.RectHeight - (img.Height * percentage)) / 2 + containerRect.StartY;
                        }
                        else
                        {
                            // Fits within FitWidth by FitHeight keeping the aspect ratio, then
                            // uses the entry's own coordinates as the lower-left corner.
                            img.ScaleToFit(pdfImage.FitWidth, pdfImage.FitHeight);
                        }
                        img.SetAbsolutePosition(pdfImage.AbsoluteX, pdfImage.AbsoluteY);
                        overContent.AddImage(img);
                    }
                }
                // Flattening turns the form fields into plain page content when the stamper is
                // closed, so the output has no editable fields left.
                pdfStamp.FormFlattening = true;           
   
            }
            catch (Exception ex)
            {
                throw ex;                         
            }
            finally
            {
                // The stamper is closed first because closing it writes the output using the
                // still-open reader. Only then is the reader released.
                if (pdfStamp != null)
                    pdfStamp.Close();
                if (pdfReader != null)
                    pdfReader.Close();
                pdfStamp = null;
                pdfReader = null;
            }          
        }
        #endregion

        /// <summary>
        /// 获取比例
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <param name="containerRect"></param>
        /// <returns></returns>
        private static float GetPercentage(float width,float height,CanvasContainerRectangle containerRect)
        {
            // Picks one factor that fits both dimensions inside the container. It tries the longer
            // side first and falls back to the other side if that overflows. Example: a 1000 by
            // 1100 image in 600 by 800 gives 800 / 1100, about 0.727, which makes the width about
            // 727. That is above 600, so 600 / 1000 = 0.6 is used instead.
            float percentage = 0f;
            if (height > width)
            {
                percentage = containerRect.RectHeight / height;
                if ((width * percentage) > containerRect.RectWidth)
                {
                    percentage = containerRect.RectWidth / width;
                }
            }
            else
            {
                // Square and landscape images start from the width. The factor can exceed 1, so
                // small images are enlarged. A zero size divides by zero in float arithmetic and
                // does not throw.
                percentage = containerRect.RectWidth / width;
                if ((height * percentage) > containerRect.RectHeight)
                {
                    percentage = containerRect.RectHeight / height;
                }
            }
            return percentage;
        }
    }
    /// <summary>
    /// 画布容器矩形
    /// </summary>
    public class CanvasContainerRectangle
    {
        /// <summary>
        /// A plain holder for a box in PDF points. StartX and StartY are added as the offset when
        /// centring, and RectWidth and RectHeight bound the scale factor.
        /// </summary>
        public CanvasContainerRectangle(float startX, float startY, float rectWidth, float rectHeight)
        {
            this.StartX = startX;
            this.StartY = startY;
            this.RectWidth = rectWidth;
            this.RectHeight = rectHeight;
        }
        private float _startX;
        /// <summary>
        /// 起始X
        /// </summary>
        public float StartX
        {
            get { return _startX; }
            set { _startX = value; }
        }
        private float _startY;
        /// <summary>
        /// 起始Y
        /// </summary>
        public float StartY
        {
            get { return _startY; }
            set { _startY = value; }
        }
        private float _rectWidth;
        /// <summary>
        /// 矩形的宽度
        /// </summary>
        public float RectWidth
        {
            get { return _rectWidth; }
            set { _rectWidth = value; }
        }
        private float _rectHeight;
        /// <summary>
        /// 矩形的高度
        /// </summary>
        public float RectHeight
        {
            get { return _rectHeight; }
            set { _rectHeight = value; }
        }
    }
    /// <summary>                                                 
    /// Pdf内嵌图片                                                  
    /// </summary>                                                
    public class PdfImage
    {
        /// <summary>
        /// This overload leaves ImgBytes null. Both PutImages methods draw nothing for such an
        /// entry unless ImgBytes is assigned afterwards.
        /// </summary>
        public PdfImage(string imageUrl, float fitWidth, float fitHeight, float absoluteX, float absoluteY,bool scaleParent)
        {
            this.ImageUrl = imageUrl;
            this.FitWidth = fitWidth;
            this.FitHeight = fitHeight;
            this.AbsoluteX = absoluteX;
            this.AbsoluteY = absoluteY;
            this.ScaleParent = scaleParent;
        }
        public PdfImage(string imageUrl, float fitWidth, float fitHeight, float absoluteX, float absoluteY,bool scaleParent,byte[] imgBytes)
        {
            this.ImageUrl = imageUrl;
            this.FitWidth = fitWidth;
            this.FitHeight = fitHeight;
            this.AbsoluteX = absoluteX;
            this.AbsoluteY = absoluteY;
            this.ScaleParent = scaleParent;
            this.ImgBytes = imgBytes;
        }

        private string _imageUrl;
        /// <summary>                    
        /// 图片路径                               
        /// </summary>     
        public string ImageUrl
        {
            get { return _imageUrl; }
            set { _imageUrl = value; }
        }

        private float _fitWidth;
        /// <summary>                    
        /// 显示宽度                              
        /// </summary>     
        public float FitWidth
        {
            get { return _fitWidth; }
            set { _fitWidth = value; }
        }

        private float _fitHeight;
        /// <summary>                    
        /// 显示高度                              
        /// </summary>     
        public float FitHeight
        {
            get { return _fitHeight; }
            set { _fitHeight = value; }
        }

        private float _absoluteX;
        /// <summary>                    
        /// 绝对坐标X                              
        /// </summary>     
        public float AbsoluteX
        {
            get { return _absoluteX; }
            set { _absoluteX = value; }
        }

        private float _absoluteY;
        /// <summary>                    
        /// 绝对坐标Y                              
        /// </summary>     
        public float AbsoluteY
        {
            get { return _absoluteY; }
            set { _absoluteY = value; }
        }

        private byte[] _imgBytes;
        /// <summary>
        /// 图像字节流
        /// </summary>
        public byte[] ImgBytes
        {
            get { return _imgBytes; }
            set { _imgBytes = value; }
        }

        private bool _scaleParent;
        /// <summary>
        /// 根据父容器比例缩放
        /// </summary>
        public bool ScaleParent
        {
            get { return _scaleParent; }
            set { _scaleParent = value; }
        }

        /// <summary>
        /// Neither constructor sets this. It must be assigned before the image is placed when
        /// ScaleParent is true.
        /// </summary>
        private CanvasContainerRectangle _containerRect;
        /// <summary>
        /// 容器矩形
        /// </summary>
        public CanvasContainerRectangle ContainerRect
        {
            get { return _containerRect; }
            set { _containerRect = value; }
        }
    }
}
