/*
 * Wraps NPOI for the legacy .xls (HSSF) format: it reads cells as strings, creates a workbook,
 * sheets, a header row and typed cells, and loads or saves a workbook at a file path. A typical
 * write path is CreateWorkbook, CreateSheet, CreatHeader for row 0, then CreateStringCell or
 * CreateIntCell on later rows, and finally Save. CreatHeader, Open and Save catch exceptions, pass
 * them to WorkLog.Trace, and report failure as false or null instead of throwing.
 */
using telleTo;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Collections.Generic;
using System.IO;

namespace ixtaLix.Utils
{
    public class utExcel
    {
        /// <summary>
        /// 获取excel单元格值,处理常见类型
        /// </summary>
        public static string GetCellValue(ICell pCell)
        {
            if (pCell == null)
            {
                return "";
            }

            // Only numeric and string cells produce text, and every other cell type yields "".
            // Date-formatted numbers go through DateTime.ToString, so their text follows the
            // current culture.
            string strValue = "";
            if (pCell.CellType == CellType.Numeric)
            {
                if (DateUtil.IsCellDateFormatted(pCell))
                {
                    strValue = pCell.DateCellValue.ToString();
                }
                else
                {
                    strValue = Convert.ToString(pCell.NumericCellValue);
                }
            }
            else if (pCell.CellType == CellType.String)
            {
                strValue = pCell.StringCellValue;
            }

            return strValue;
        }

        /// <summary>
        /// 以excel '97模型新建workbook
        /// </summary>
        /// <returns></returns>
        public static IWorkbook CreateWorkbook()
        {
            return new HSSFWorkbook();
        }

        /// <summary>
        /// 新建sheet
        /// </summary>
        /// <param name="wb"></param>
        /// <param name="sheetName"></param>
        /// <returns></returns>
        public static ISheet CreateSheet(IWorkbook wb, string sheetName)
        {
            if (wb == null)
                return null;
            // A null or empty name falls back to "表1".
            sheetName = string.IsNullOrEmpty(sheetName) ? "表1" : sheetName;
            return wb.CreateSheet(sheetName);
        }

        /// <summary>
        /// 创建字符列
        /// </summary>
        public static ICell CreateStringCell(IRow row, int cellIndex, string cellValue)
        {
            // An existing cell is reused and its value overwritten; a new cell is created only
            // when none exists at that index.
            ICell cell = row.GetCell(cellIndex);
            if (cell == null)
            {
                cell = row.CreateCell(cellIndex, CellType.String);
            }
            cell.SetCellValue(cellValue);
            return cell;
        }

        /// <summary>
        /// 创建数字列
        /// </summary>
        public static ICell CreateIntCell(IRow row, int cellIndex, int cellValue)
        {
            ICell cell = row.GetCell(cellIndex);
            if (cell == null)
            {
                //创建第i列
                cell = row.CreateCell(cellIndex, CellType.Numeric);
            }
            //设置第i列的值
            cell.SetCellValue(cellValue);
            return cell;
        }

        /// <summary>
        /// 创建表头
        /// </summary>
        public static bool CreatHeader(ISheet sheet, List<string> lstHeader)
        {
            if (sheet == null || lstHeader == null)
                return false;
            try
            {
                // Headers go into row 0 in consecutive columns starting at 0, one column per list
                // entry.
                int cellIndex = 0;
                IRow row = sheet.CreateRow(0);
                for (int index = 0; index < lstHeader.Count; index++)
                {
                    ICell cell = row.CreateCell(cellIndex++, CellType.String);
                    cell.SetCellValue(lstHeader[index]);
                }
                return true;
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                return false;
            }
        }

        /// <summary>
        /// 打开excel
        /// </summary>
        public static IWorkbook Open(string fileName)
        {
            try
            {
                // The stream is opened read-only and disposed once the HSSFWorkbook constructor
                // has read it. A missing file, a lock or content that is not .xls ends in the
                // catch and returns null.
                using (FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read))
                {
                    IWorkbook wb = new HSSFWorkbook(fs);
                    return wb;
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                return null;
            }
        }
        /// <summary>
        /// 保存excel
        /// </summary>
        public static bool Save(string fileName, IWorkbook wb)
        {
            try
            {
                // FileMode.Create replaces an existing file at that path or creates a new one.
                using (FileStream fs = File.Open(fileName, FileMode.Create, FileAccess.ReadWrite))
                {
                    wb.Write(fs);
                    fs.Close();
                    return true;
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                return false;
            }
        }

    }
}
