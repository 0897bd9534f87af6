/*
 * Exports the rows shown in an HsDataGrid to a landscape A4 PDF and opens it. Export2PDF copies
 * cell text into a DataTable through DataGridToTable and lays it out as a PdfPTable written to a
 * temporary file. SetWatermark then reads that file and writes a stamped copy to the target path,
 * and the temporary file is deleted afterwards. Failures inside Export2PDF are logged and reported
 * as false rather than thrown.
 */
using HSUCF.WPF.Controls;
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Data;
using System.IO;
using System.Windows.Controls;

namespace COM.XmlOperate
{
    public class PDFHelper
    {
        /// <summary>
        /// 导出pdf
        /// </summary>
        /// <param name="obj">Grdata数据源</param>
        /// <param name="fileName">导出后文件存放位置</param>
        /// <param name="isWaterMark">是否添加水印（未使用）</param>
        /// <returns></returns>
        public static bool Export2PDF(object obj, string fileName, bool isWaterMark = true)
        {
            try
            {
                // A null argument casts to null and reaches the check below. An object of another
                // type throws InvalidCastException, which the outer catch logs before returning
                // false.
                HsDataGrid data = (HsDataGrid)obj;
                if (data == null)
                {
                    HsMessageBox.Show("没有要导出的数据");
                    return false;
                }
                // Header texts become DataTable column names only; just the data rows are written
                // as cells below.
                DataTable Ds = DataGridToTable(data);
                // One table column per grid column, sharing the locked 820pt width equally.
                PdfPTable pdfTable = new PdfPTable(Ds.Columns.Count);
                pdfTable.TotalWidth = 820;
                pdfTable.LockedWidth = true;
                //创建字符集，解决导出pdf不能显示中文的问题
                BaseFont TTFntBase = BaseFont.CreateFont(@"c:\windows\fonts\simkai.ttf", BaseFont.IDENTITY_H, BaseFont.NOT_EMBEDDED);
                Font HeadFont = new iTextSharp.text.Font(TTFntBase, 12);
                Font captionFont = new iTextSharp.text.Font(TTFntBase, 10);
                Font normalFont = new iTextSharp.text.Font(TTFntBase, 8);

                int count = Ds.Columns.Count;
                DataRow datas = null;
                //此处导出为直接导出，不经过文件导出端，
                //将datagrid的内容添加导出表格中

                for (int k = 0; k < Ds.Rows.Count; k++)
                {
                    datas = Ds.Rows[k];
                    // PdfPTable fills cells left to right and starts a new row after every count
                    // cells, so rows times columns cells rebuild the grid's shape.
                    for (int i = 0; i < count; i++)
                    {
                        PdfPCell pdfCell = new PdfPCell(new Phrase(datas[i].ToString(), captionFont));
                        pdfCell.HorizontalAlignment = Element.ALIGN_CENTER;
                        pdfTable.AddCell(pdfCell);
                    }
                }

                Document document = new Document(iTextSharp.text.PageSize.A4.Rotate());
                // The table goes to a temporary file first because the watermark pass needs a
                // finished PDF to read from; the stamped result lands in fileName.
                string cacheFile = Path.GetTempFileName();

                try
                {
                    //导出文件的路径
                    PdfWriter.GetInstance(document, new FileStream(cacheFile, FileMode.Create));//直接导出路径
                    //设置pdf的标题
                    document.AddAuthor("Sam Doe");
                    document.AddCreationDate();
                    document.AddCreator("PELRIVIA");
                    document.AddSubject("本文件解释权在医院");
                    document.AddTitle("结果导出文件");
                    document.AddKeywords("PELRIVIA");
                    document.AddHeader("Expires", "0");
                    // Metadata and headers are set before Open, as iText requires.
                    document.Open();

                    Font pdfHead1 = new Font(BaseFont.CreateFont(@"c:\windows\fonts\SIMHEI.TTF", BaseFont.IDENTITY_H, BaseFont.NOT_EMBEDDED));
                    document.Add(pdfTable);


                    // Closing the document also closes the writer's file stream, which has to
                    // happen before SetWatermark opens the same file.
                    document.Close();
                    SetWatermark(cacheFile, fileName, "PELRIVIA", "", "", 123456);
                    File.Delete(cacheFile);

                    // Opens the finished file with whatever application the shell associates with
                    // PDF files.
                    System.Diagnostics.Process.Start(fileName);
                    return true;
                }
                catch (DocumentException de)
                {
                    HSUCF.WPF.Core.UcfContext.LogError(de.ToString());
                    return false;
                }
                catch (IOException ioe)
                {
                    HSUCF.WPF.Core.UcfContext.LogError(ioe.ToString());
                    return false;
                }

            }
            catch (Exception ex)
            {
                HSUCF.WPF.Core.UcfContext.LogInfo(ex.Message, null);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 给文件添加水印
        /// </summary>
        /// <param name="inputfilepath">原文件路径</param>
        /// <param name="outputfilepath">水印文件路径</param>
        /// <param name="waterMarkName">水印内容</param>
        /// <param name="userPassWord">未使用</param>
        /// <param name="ownerPassWord">未使用</param>
        /// <param name="permission">未使用</param>
        public static void SetWatermark(string inputfilepath, string outputfilepath, string waterMarkName, string userPassWord,
         string ownerPassWord, int permission)
        {
            // Copies each page of the input to the output with a 20%-opaque gray watermark drawn
            // beneath the page content. Exceptions are rethrown after the finally block closes the
            // stamper and reader.
            iTextSharp.text.pdf.PdfReader reader = null;
            iTextSharp.text.pdf.PdfStamper stamper = null;
            try
            {

                reader = new iTextSharp.text.pdf.PdfReader(inputfilepath);
                stamper = new iTextSharp.text.pdf.PdfStamper(reader, new System.IO.FileStream(outputfilepath, System.IO.FileMode.Create));
                // One past the page count, because iText numbers pages from 1 and the loop runs i
                // from 1 while below this bound.
                int toalPage = reader.NumberOfPages + 1;
                iTextSharp.text.pdf.PdfContentByte waterMarkContent;
                // Passing true embeds the font, so the watermark glyphs display even where the
                // font is not installed.
                iTextSharp.text.pdf.BaseFont baseFont = iTextSharp.text.pdf.BaseFont.CreateFont(@"C:\WINDOWS\Fonts\SIMFANG.TTF", iTextSharp.text.pdf.BaseFont.IDENTITY_H, true);
                //font color and transparency    
                iTextSharp.text.pdf.PdfGState gs = new iTextSharp.text.pdf.PdfGState();
                gs.FillOpacity = 0.2f;
                //watermark length for diagnal satrt postion caculate
                int waterMarkLength = waterMarkName.Length;
                char[] waterMarkNameChar;
                int offset = 0;
                for (int i = 1; i < toalPage; i++)
                {
                    offset = 500;
                    //content
                    waterMarkContent = stamper.GetUnderContent(i);
                    waterMarkContent.SetGState(gs);
                    waterMarkContent.BeginText();
                    waterMarkContent.SetColorFill(new iTextSharp.text.BaseColor(30, 30, 30));//watermark color
                    waterMarkContent.SetFontAndSize(baseFont, 100);//watermark font size
                    // Long names: the text rise starts at 500 and drops by 20 per character while
                    // ShowText advances horizontally, so letters step right and down; the third
                    // character sits 40 points below the first.
                    if (waterMarkLength >= 15)
                    {
                        waterMarkContent.SetTextMatrix(200, 120);
                        for (int k = 0; k < waterMarkLength; k++)
                        {
                            waterMarkContent.SetTextRise(offset);//rise
                            waterMarkNameChar = waterMarkName.ToCharArray();
                            waterMarkContent.ShowText(waterMarkNameChar[k] + "");//watermark's text
                            offset = offset - 20;

                        }
                    }
                    else
                    {
                        // Short names: the rise stays at 500 and the text matrix moves 50 right
                        // and 20 up after each character, so character 0 sits at (220, -200) and
                        // character 2 at (320, -160), each lifted by the rise.
                        waterMarkContent.SetTextMatrix(220, -200);
                        for (int k = 0; k < waterMarkLength; k++)
                        {
                            waterMarkContent.SetTextRise(offset);//rise
                            waterMarkNameChar = waterMarkName.ToCharArray();
                            waterMarkContent.ShowText(waterMarkNameChar[k] + "");//watermark's text
                            waterMarkContent.SetTextMatrix(270 + k * 50, -180 + k * 20);

                        }
                        // The current time, down to milliseconds, then runs as one 20-point line
                        // from (250, -250), lifted by the same 500 rise.
                        waterMarkContent.SetFontAndSize(baseFont, 20);//watermark font size
                        waterMarkContent.SetTextMatrix(250, -250);
                        string Currenttime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff");
                        for (int j = 0; j < Currenttime.Length; j++)
                        {
                            waterMarkContent.SetTextRise(offset);//rise
                            waterMarkNameChar = Currenttime.ToCharArray();
                            waterMarkContent.ShowText(waterMarkNameChar[j] + "");//watermark's text

                        }
                    }
                    waterMarkContent.EndText();
                }
                return;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The stamper is closed first, since closing it writes the output from the
                // reader's data; only then is the reader released.
                if (stamper != null)
                {
                    stamper.Close();
                }
                if (reader != null)
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// 将wpf   datagrid 的值写入datatable中
        /// </summary>
        /// <param name="dg"></param>
        /// <returns></returns>
        public static System.Data.DataTable DataGridToTable(HsDataGrid dg)
        {
            // Builds a string table with one column per grid column, named by header text, and one
            // row per item, taking each cell's text from its TextBlock. A duplicate or null
            // header, or a cell not shown as a TextBlock, throws; the exception is logged and the
            // table is returned as filled so far.
            System.Data.DataTable result = new System.Data.DataTable();
            try
            {
                for (int i = 0; i < dg.Columns.Count; i++)
                {
                    result.Columns.Add(dg.Columns[i].Header.ToString());
                }
                for (int i = 0; i < dg.Items.Count; i++)
                {
                    DataRow dr = result.NewRow();
                    for (int j = 0; j < dg.Columns.Count; j++)
                    {
                        dr[dg.Columns[j].Header.ToString()] = ((dg.Columns[j]).GetCellContent(dg.Items[i]) as TextBlock).Text.ToString();
                    }
                    result.Rows.Add(dr);
                }
            }
            catch (Exception ex)
            {
                HSUCF.WPF.Core.UcfContext.LogInfo(ex.Message, null);
            }
            return result;
        }

    }
}
