/*
 * Offers a modal choice of qualification type, application type and application grade as three
 * radio-button groups. On confirmation it turns the checked buttons into enum values, string
 * fields on an APP_APPINFOR record and two label strings for the caller. btnOK_Click reads each
 * group through GetEnumValue, which returns the checked button's Tag as a number and its Content
 * as text. Setting AuthType before the dialog is shown preselects and locks the qualification
 * group through SetZZLXRadioCheck. Callers read the results through the properties after the
 * dialog returns true.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using jaltaRel.Model;
using jaltaRel.BLL;
using telleTo;
using talreRel.AppMain;


namespace talreRel.Wins
{
    /// <summary>
    /// winNew.xaml 的交互逻辑
    /// </summary>
    public partial class winNew : DevExpress.Xpf.Core.DXWindow
    {
        /// <summary>
        /// 获取申报内容
        /// </summary>
        public jaltaRel.Model.APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
        }

        /// <summary>
        /// One record owned by the dialog; btnOK_Click fills its authtype, AppType and authgrade
        /// fields with the numeric Tag values written as strings.
        /// </summary>
        private jaltaRel.Model.APP_APPINFOR _appInfo = new jaltaRel.Model.APP_APPINFOR();

        private talreRel.AppMain.AppEnum.AuthTypeEnum _authType = AppEnum.AuthTypeEnum.PINGGU;
        /// <summary>
        /// 获取或设置审批类型
        /// </summary>
        public talreRel.AppMain.AppEnum.AuthTypeEnum AuthType
        {
            get { return _authType; }
            set 
            {
                _authType = value;
                // NULL leaves the group editable so the user chooses, and any other value fixes
                // the choice. The setter touches controls, so it must run after the constructor's
                // InitializeComponent.
                if (_authType != AppEnum.AuthTypeEnum.NULL)
                {
                    gbAuthType.IsEnabled = false;
                    SetZZLXRadioCheck();
                }
            }
        }

        private AppEnum.SQLXEnum _sqlx = AppEnum.SQLXEnum.XINSHE;
        /// <summary>
        /// 获取申请类型枚举
        /// </summary>
        public talreRel.AppMain.AppEnum.SQLXEnum SQLX
        {
            get { return _sqlx; }
        }

        private AppEnum.SQDJEnum _sqdj = AppEnum.SQDJEnum.JIAJI;
        /// <summary>
        /// 获取申请等级
        /// </summary>
        public talreRel.AppMain.AppEnum.SQDJEnum SQDJ
        {
            get { return _sqdj; }
        }

        /// <summary>
        /// Holds this default only until btnOK_Click overwrites it.
        /// </summary>
        private string _sqDes = "新设-甲级";

        /// <summary>
        /// 获取申请描述（申请类型(年份)）
        /// </summary>
        public string SQDescription
        {
            get { return _sqDes; }
        }

        private string _sqWholeDes = "";
        /// <summary>
        /// 获取控制模块使用的申请描述（资质类型-申请等级-申请类型）
        /// </summary>
        public string SQWholeDes
        {
            get { return _sqWholeDes; }
        }

        
        public winNew()
        {
            InitializeComponent();
        }

        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            string zzlx = "";
            // The enum is cast from the button's Tag, so each Tag must convert to a number that
            // matches an AuthTypeEnum value; zzlx receives the checked button's label.
            _authType = (AppEnum.AuthTypeEnum)GetEnumValue(new List<RadioButton>() { rb_authType_jl, rb_authType_kc, rb_authType_pg, rb_authType_sg, rb_authType_sj }, out zzlx);
            // Reads the same group again only to store the number as text; the number and label
            // match the previous call.
            _appInfo.authtype = GetEnumValue(new List<RadioButton>() { rb_authType_jl, rb_authType_kc, rb_authType_pg, rb_authType_sg, rb_authType_sj }, out zzlx).ToString();

            string sqlx = "";
            _sqlx = (AppEnum.SQLXEnum)GetEnumValue(new List<RadioButton>() { rb_sqlx_bg, rb_sqlx_bz, rb_sqlx_xs, rb_sqlx_yx, rb_sqlx_zx }, out sqlx);
            _appInfo.AppType = GetEnumValue(new List<RadioButton>() { rb_sqlx_bg, rb_sqlx_bz, rb_sqlx_xs, rb_sqlx_yx, rb_sqlx_zx }, out sqlx).ToString();

            string sqdj = "";
            _sqdj = (AppEnum.SQDJEnum)GetEnumValue(new List<RadioButton>() { rb_sqdj_yj, rb_sqdj_jj, rb_sqdj_bj }, out sqdj);
            _appInfo.authgrade = GetEnumValue(new List<RadioButton>() { rb_sqdj_yj, rb_sqdj_jj, rb_sqdj_bj }, out sqdj).ToString();

            // The chosen button's label, followed by the current year, e.g. "新设(2024年)".
            _sqDes = sqlx + "(" + DateTime.Now.Year + "年)";

            // Joins the three labels with hyphens, so labels A, B and C give "A-B-C"; a group with
            // nothing checked adds an empty label.
            _sqWholeDes = zzlx + "-" + sqdj + "-" + sqlx;

            // Setting DialogResult closes the dialog and makes ShowDialog return true.
            this.DialogResult = true;
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }

        private int GetEnumValue(List<RadioButton> lstRB, out string rbHeader)
        {
            rbHeader = "";
            // A null or empty list returns 1 and an empty label, the same as when no button is
            // checked.
            if (lstRB == null || lstRB.Count == 0) return 1;

            // The first checked button in list order decides the result.
            foreach (RadioButton r in lstRB)
            {
                if (r.IsChecked == true)
                {
                    rbHeader = r.Content.ToString();
                    return Convert.ToInt32(r.Tag);
                }
            }

            // This fallback of 1 is cast by the caller to whichever enum that group maps to.
            return 1;
        }

        private void SetZZLXRadioCheck()
        {
            // Values without a case, such as NULL, leave the current selection unchanged.
            switch (_authType)
            {
                case AppEnum.AuthTypeEnum.PINGGU:
                    rb_authType_pg.IsChecked = true;
                    break;
                case AppEnum.AuthTypeEnum.KANCHA:
                    rb_authType_kc.IsChecked = true;
                    break;
                case AppEnum.AuthTypeEnum.SHEJI:
                    rb_authType_sj.IsChecked = true;
                    break;
                case AppEnum.AuthTypeEnum.SHIGONG:
                    rb_authType_sg.IsChecked = true;
                    break;
                case AppEnum.AuthTypeEnum.JIANLI:
                    rb_authType_jl.IsChecked = true;
                    break;
            }
        }
    }
}
