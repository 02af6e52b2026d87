/*
 * Declares a contract for an editor that can save itself, report unsaved edits, and carry
 * application information.
 */
using jaltaRel.Model;

namespace ixtaLix.Interfaces
{
    public interface ISQS
    {
        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        bool Save();

        bool IsEditChange { get; }

        APP_APPINFOR AppInfo
        {
            get;
            set;
        }


    }
}
