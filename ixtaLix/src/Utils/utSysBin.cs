/*
 * Deletes the attachments of one record. It reads the record's file rows through the BLL and, for
 * each row, either lowers the reference count of the body it points at or deletes that body. Only
 * then is the row itself removed. Any exception is logged and turned into false.
 */
using System.Collections.Generic;
using jaltaRel.Model;

namespace ixtaLix.Utils
{
    /// <summary>
    /// 附件（扫描件）维护
    /// </summary>
    public static class utSysBin
    {
        /// <summary>
        /// 删除一条记录（人员、设备、工作业绩）的附件：its file rows go, and each body they use counts one
        /// reference less; a body no longer referenced goes too.
        /// </summary>
        /// <param name="appUID">申请</param>
        /// <param name="linkUID">记录</param>
        /// <param name="linkTableName">记录所在表</param>
        /// <param name="smjClass">扫描件类别</param>
        public static bool DelSysBin(string appUID, string linkUID, string linkTableName, int smjClass)
        {
            jaltaRel.BLL.ADP_SYSBINFILE bllBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
            jaltaRel.BLL.ADP_SYSBINFILEBODY bllBinBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();
            try
            {
                // The three values are quoted into the SQL text, so SqlText doubles each single
                // quote first: a'b becomes a''b.
                string sWhere = string.Format("appuid ='{0}' and linkuid ='{1}' and linktablename ='{2}'", SqlText(appUID), SqlText(linkUID), SqlText(linkTableName));
                List<ADP_SYSBINFILE> lstBin = bllBinFile.GetModelList(sWhere);
                foreach (ADP_SYSBINFILE binFile in lstBin)
                {
                    ADP_SYSBINFILEBODY binBody = bllBinBody.GetModel(binFile.ContentUID);
                    if (binBody != null)
                    {
                        // A count under 2 means this row is the body's last user, so the body
                        // goes. For example, a refcount of 3 becomes 2 and the body stays.
                        if (binBody.refcount < 2)
                        {
                            bllBinBody.Delete(binBody.contentUID);
                        }
                        else
                        {
                            binBody.refcount -= 1;
                            bllBinBody.Update(binBody);
                        }
                    }
                    // The file row is deleted after its body is handled, whether or not a body was
                    // found.
                    bllBinFile.Delete(binFile.binfileuid);
                }
                return true;
            }
            catch (System.Exception ex)
            {
                // Rows already deleted by earlier passes of the loop are not restored here. The
                // caller only sees false.
                telleTo.WorkLog.Trace(ex);
                return false;
            }
        }

        private static string SqlText(string value)
        {
            // Null gives an empty string.
            return (value ?? "").Replace("'", "''");
        }
    }
}
