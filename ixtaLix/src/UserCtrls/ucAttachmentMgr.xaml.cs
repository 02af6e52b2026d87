/*
 * Manages the scanned attachment files of one business record in a WPF control. A tree lists
 * dictionary categories as top-level nodes and stored files as their children, loaded through the
 * BLL classes. Adding files hashes each one, reuses a matching stored or already-queued body, and
 * builds records only in memory; deletions go to a pending list, and Save later writes new records
 * and bodies and applies the deletions with body reference counts. Selecting a file previews it,
 * either as an image with drag-to-pan and wheel zoom or in a PDF viewer. In view mode a second
 * list of names lets the user step through records, and each choice reloads the tree for that
 * LinkUID; AppInfo and the link fields must be set before SMJClass triggers a load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using DevExpress.Xpf.Grid;
using jaltaRel.Model;
using ixtaLix.Utils;
using telleTo;
using System.Data;
using jaltaRel.DBUtility;
using System.IO;
using System.Diagnostics;

namespace ixtaLix.UserCtrls
{
    /// <summary>
    /// 材料扫描件管理
    /// </summary>
    public partial class ucAttachmentMgr : UserControl
    {
        /// <summary>
        /// Business-layer objects used throughout: category dictionary rows, file records, and file
        /// bodies that carry the actual bytes and a reference count.
        /// </summary>
        private jaltaRel.BLL.MD_KCZZ_DICTIONARY _bDic = new jaltaRel.BLL.MD_KCZZ_DICTIONARY();
        private jaltaRel.BLL.ADP_SYSBINFILE _bSysBinFile = new jaltaRel.BLL.ADP_SYSBINFILE();
        private jaltaRel.BLL.ADP_SYSBINFILEBODY _bSysBinFileBody = new jaltaRel.BLL.ADP_SYSBINFILEBODY();
        private jaltaRel.BLL.ADP_SYSBINFILE_DIC _bFJDic = new jaltaRel.BLL.ADP_SYSBINFILE_DIC();

        /// <summary>
        /// Stamped on every new file record and used to filter stored files; in view mode it is
        /// replaced by the UID of the selected name.
        /// </summary>
        private string _linkUID; //按钮业务ID
        public string LinkUID
        {
            get { return _linkUID; }
            set { _linkUID = value; }
        }

        /// <summary>
        /// Filters both the stored files and the name-list query, and is copied onto new file
        /// records.
        /// </summary>
        private string _appUID; //window业务ID
        public string AppUID
        {
            get { return _appUID; }
            set { _appUID = value; }
        }

        /// <summary>
        /// Becomes the Child_Class filter for categories. Outside view mode the setter reloads the
        /// tree at once, so AppInfo, AppUID, LinkUID and LinkTableName should already be set; in
        /// view mode loading waits for a name to be selected.
        /// </summary>
        private int _smjClass = 1;//扫描件类型
        public int SMJClass
        {
            get { return _smjClass; }
            set {
                _smjClass = value;
                if (!_isViewFJ)
                {
                    InitSMJList();
                }
            }
        }

        /// <summary>
        /// Only toggles the visibility of barOp; no other shown code checks this flag.
        /// </summary>
        private bool _allowEdit = false;// 允许修改
        public bool AllowEdit
        {
            get { return _allowEdit; }
            set
            {
                _allowEdit = value;
                barOp.Visible = _allowEdit;
            }
        }

        /// <summary>
        /// Zoom factor last applied to stf by the wheel handler, reset to 1 by SetImgOri.
        /// </summary>
        private double _curScale = 1.0;//图片当前比例

        /// <summary>
        /// Turning this on shows the name panel at a height of 200 and loads the name list without
        /// a filter. TableName and TableFieldName must be set first, or the list stays empty.
        /// </summary>
        private bool _isViewFJ = false;
        public bool IsViewFJ
        {
            get { return _isViewFJ; }
            set { 
                _isViewFJ = value;

                if (_isViewFJ)
                {
                    barView.Visible = true;
                    rdName.Height = new System.Windows.GridLength(200);
                    gridNameBar.Visibility = System.Windows.Visibility.Visible;
                    gridName.Visibility = System.Windows.Visibility.Visible;
                    gsLst.Visibility = System.Windows.Visibility.Visible;

                    InitNameList("");
                }
                else
                {
                    gridNameBar.Visibility = System.Windows.Visibility.Collapsed;
                    gridName.Visibility = System.Windows.Visibility.Collapsed;
                    gsLst.Visibility = System.Windows.Visibility.Collapsed;
                    barView.Visible = false;
                }
            }
        }

        /// <summary>
        /// Read on every tree load: its authtype is compared there, and it is passed to GetAppDic
        /// for class 1, so it must not be null when InitSMJList runs.
        /// </summary>
        private APP_APPINFOR _appInfo;
        public APP_APPINFOR AppInfo
        {
            get { return _appInfo; }
            set { _appInfo = value; }
        }

        /// <summary>
        /// Third key, with AppUID and LinkUID, that ties file records to the owning record.
        /// </summary>
        private string _linkTableName;
        public string LinkTableName
        {
            get { return _linkTableName; }
            set { _linkTableName = value; }
        }

        /// <summary>
        /// Only decides whether the open dialog offers a PDF filter; the size checks and preview
        /// still handle PDFs either way.
        /// </summary>
        private bool _allowPDF=true;
        /// <summary>
        /// 是否支持PDF文件
        /// </summary>
        public bool AllowPDF
        {
            get { return _allowPDF; }
            set { _allowPDF = value; }
        }
        

        public ucAttachmentMgr()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the tree from scratch. It clears the nodes, the pending add and delete lists
        /// and the change flag, so unsaved additions and deletions are dropped. It then loads and
        /// filters the categories, binds them, and under each top-level node adds one child per
        /// stored file, with its record and body attached.
        /// </summary>
        private void InitSMJList()
        {
            if (tvFJList.Nodes.Count > 0) tvFJList.Nodes.Clear();
            lstDelBinfiles = new List<ADP_SYSBINFILE>();
            _lstAddBinBody = new List<ADP_SYSBINFILEBODY>();
            _isChng = false;
            // With SMJClass 2 this gives "ID_PARENT_CODE='1' and Child_Class=2".
            string sWhere = string.Format("ID_PARENT_CODE='1' and Child_Class={0}", _smjClass);
            List<MD_KCZZ_DICTIONARY> nodeCnts = _bDic.GetModelList(sWhere);

            if (_smjClass == 1) //过滤申请材料
            {
                nodeCnts = utMeathod.GetAppDic(AppInfo, nodeCnts);
            }

            // Only the first category with that exact name is removed. The break right after
            // Remove matters, because continuing a foreach over a list that has just changed
            // throws.
            if (AppInfo.authtype.Equals("1"))
            {
                //设计审查，此处为地质灾害治理工程项目备案表（申联接收表）
                foreach (MD_KCZZ_DICTIONARY item in nodeCnts)
                {
                    if (item.NA_CHILD_NAME.Equals("地质灾害治理工程项目备案表"))
                    {
                        nodeCnts.Remove(item);
                        break;
                    }
                }
            }

            //过滤掉材料3：在本省区有影响的报纸上声明
            foreach (MD_KCZZ_DICTIONARY item in nodeCnts)
            {
                if (item.NA_CHILD_NAME.Equals("在本省区有影响的报纸上声明"))
                {
                    nodeCnts.Remove(item);
                    break;
                }
            }

            // Binding the list is what creates the top-level nodes. If no category is left there
            // are none, and the method stops here.
            tcFJList.ItemsSource = nodeCnts;
            if (tvFJList.Nodes.Count == 0) return;

            MD_KCZZ_DICTIONARY nodeCnt = null;

            foreach (TreeListNode item in tvFJList.Nodes)
            {
                item.Image = utMeathod.GetImageSource("/talreRel;component/Images/folder_open.png");
                nodeCnt = item.Content as MD_KCZZ_DICTIONARY;
                if (nodeCnt == null) continue;
                //处理*材料
                if (nodeCnt.NA_CHILD_NAME.IndexOf('*') > -1)
                {
                    // Drops the first character whenever a '*' appears anywhere in the name;
                    // "*ABC" becomes "ABC". This changes the bound dictionary object itself.
                    nodeCnt.NA_CHILD_NAME = nodeCnt.NA_CHILD_NAME.Substring(1);
                }
                // The category code is used as binfiletype and must parse as an integer;
                // categories with no stored files keep no children.
                List<ADP_SYSBINFILE> fjs = GetSysBinFile(nodeCnt.ID_CHILD_CODE);
                if (fjs == null || fjs.Count == 0) continue;
                foreach (ADP_SYSBINFILE fj in fjs)
                {
                    // The shown name loses only the last extension: "a.b.jpg" is shown as "a.b".
                    string fjName = fj.binfilename.Substring(0, fj.binfilename.LastIndexOf("."));
                    // Each body is fetched with its bytes here, one query per file. Preview and
                    // Save later use this object.
                    ADP_SYSBINFILEBODY fjBody = _bSysBinFileBody.GetModel(fj.ContentUID);

                    MD_KCZZ_DICTIONARY cnt = new MD_KCZZ_DICTIONARY();
                    cnt.NA_CHILD_NAME = fjName;
                    cnt.BinFile = fj;
                    cnt.BinFileBody = fjBody;
                    cnt.IsUpdate = false;

                    TreeListNode node = CreateTreeListNode(item, cnt);

                    // The extension is compared without regard to case; "PDF" gets the PDF icon
                    // and every other extension the image icon.
                    string fjHou = fj.binfilename.Substring(fj.binfilename.LastIndexOf(".") + 1).ToUpper();
                    if (fjHou.Equals("PDF"))
                    {
                        node.Image = utMeathod.GetImageSource("/talreRel;component/Images/pdf_16.png");
                    }
                    else
                    {
                         node.Image = utMeathod.GetImageSource("/talreRel;component/Images/image.png");
                    }
                }
            }
        }

        /// <summary>
        /// 获取附件
        /// </summary>
        /// <param name="smjClass"></param>
        /// <returns></returns>
        private List<ADP_SYSBINFILE> GetSysBinFile(string smjClass)
        {
            // The parameter is the category code, not the SMJClass value. Null link fields become
            // empty strings and single quotes are doubled before being placed in the filter.
            int binFileType = Convert.ToInt32(smjClass);
            string sWhere = string.Format("appuid='{0}' and linkuid='{1}' and linktablename='{2}' and binfiletype={3}"
                , (AppUID ?? "").Replace("'", "''")
                , (LinkUID ?? "").Replace("'", "''")
                , (LinkTableName ?? "").Replace("'", "''")
                , binFileType);
            return _bSysBinFile.GetModelList(sWhere);
        }

        /// <summary>
        /// Adds the chosen files under the focused category; if a file node is focused, its parent
        /// category is used. A node must be focused. The image drag handlers are removed for the
        /// duration and put back on every path: on cancel directly, otherwise in the finally block.
        /// </summary>
        private void bbiAdd_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            RemoveImgEvent();
            TreeListNode pNode = tvFJList.FocusedNode;
            if(pNode.Level == 1)
            {
                pNode = tvFJList.FocusedNode.ParentNode;
            }

            MD_KCZZ_DICTIONARY nodeCnt = pNode.Content as MD_KCZZ_DICTIONARY;

            System.Windows.Forms.OpenFileDialog ofd = new System.Windows.Forms.OpenFileDialog();
            ofd.Multiselect = true;
            ofd.SupportMultiDottedExtensions = true;
            ofd.Title = "打开扫描件";
            string sFilter="图形文件(*.jpg,*.jpeg,*png)|*.jpg;*.jpeg;*.png";
            if (_allowPDF)
            {
                sFilter += "|PDF文件(*.pdf)|*.pdf";
            }
            ofd.Filter = sFilter;
            if (ofd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                AddImgEvent();
                return;
            }

            // Detached so that adding nodes and moving focus do not run the preview as it happens;
            // the handler is called directly once at the end and reattached in finally.
            tcFJList.SelectedItemChanged -= tcFJList_SelectedItemChanged;
            try
            {
                string ext = "";

                //检验文件大小
                foreach (var item in ofd.FileNames)
                {
                    // Every file is checked before any is added, so one oversized file cancels the
                    // whole selection. Non-PDF files may be up to 200 KB: 204,800 bytes gives
                    // exactly 200 and passes, while 204,801 fails. PDFs may be up to 2 MB, which
                    // is 2,097,152 bytes. A return here still runs finally.
                    ext = System.IO.Path.GetExtension(item);
                    if (!ext.ToUpper().Contains("PDF"))
                    {
                        FileInfo filInfo = new FileInfo(item);
                        double fjSize = filInfo.Length / 1024d;
                        if (fjSize > 200)
                        {
                            utMessageBox.ShowWarning("上传文件大小须在" + 200 + "KB以内！\n" + item);
                            return;
                        }
                    }
                    else
                    {
                        FileInfo filInfo = new FileInfo(item);
                        double fjSize = filInfo.Length / 1024d / 1024d;
                        if (fjSize > 2)
                        {
                            utMessageBox.ShowWarning("上传文件大小须在" + 2 + "MB以内！\n" + item);
                            return;
                        }
                    }
                }

                List<TreeListNode> newNodes = new List<TreeListNode>();
                foreach (string filPath in ofd.FileNames)
                {
                    // Files with the same content get the same hash, and the hash is used to share
                    // a single body between several file records.
                    string md5 = ixtaLix.Utils.utMD5.MD5File(filPath);
                    ADP_SYSBINFILEBODY fjBody = null;

                    // Looks first in this session's queued bodies and then in the database; bdl
                    // records whether a body was found.
                    bool bdl = IsExistFJBody(md5, out fjBody);

                    ext = System.IO.Path.GetExtension(filPath).ToUpper();
                    string pngPath="/talreRel;component/Images/pdf_16.png";
                    bool bl2 = true;
                    if (!ext.Equals(".PDF"))
                    {
                        // Images are decoded now, both to preview them and to reject unreadable
                        // files. A failed decode stops the loop; nodes already made for earlier
                        // files of this selection stay in the tree and count as a change.
                        svImg.Visibility = System.Windows.Visibility.Visible;
                        gridPDF.Visibility = System.Windows.Visibility.Collapsed;
                        ImageSource imgSource = utMeathod.GetImageSourceFromFile(filPath);
                        if (imgSource == null)
                        {
                            if (newNodes.Count > 0) _isChng = true;
                            utMessageBox.ShowWarning("文件错误，请重新上传！");
                            return;
                        }
                        imgFJ.Source = imgSource;
                        bl2 = false;
                        pngPath = "/talreRel;component/Images/image.png";
                    }

                    // A new record always gets its own GUID, even when its body is shared, so the
                    // same content can appear under several names or categories.
                    ADP_SYSBINFILE binFJ = new ADP_SYSBINFILE();
                    binFJ.binfileuid = Guid.NewGuid().ToString();
                    binFJ.AppUID = AppUID;
                    binFJ.linkuid = LinkUID;
                    binFJ.linktablename = LinkTableName;
                    binFJ.binfiletype = Convert.ToInt32(nodeCnt.ID_CHILD_CODE);
                    binFJ.binfilename = System.IO.Path.GetFileName(filPath);

                    // A new body starts from its default refcount plus one and gets a fresh
                    // contentUID. It is read with the image or PDF helper depending on bl2, and is
                    // queued so that later identical files in this session find it.
                    if (fjBody == null)
                    {
                        fjBody = new ADP_SYSBINFILEBODY();
                        fjBody.refcount += 1;
                        fjBody.contentUID = Guid.NewGuid().ToString();
                        if (!bl2)
                        {
                            fjBody.binfile = utMeathod.File2Byte(filPath);
                        }
                        else
                        {
                            fjBody.binfile = utMeathod.PDF2Bytes(filPath);
                        }

                        fjBody.MD5 = md5;
                        AddToBinBodyList(fjBody);
                    }
                    else
                    {
                        // For a reused body only the in-memory count is raised. Save writes that
                        // count through Update, since the body already exists. The category node
                        // is also flagged.
                        nodeCnt.IsUpdate = true;
                        fjBody.refcount += 1;
                    }

                    // This link is what Save uses: the record is written only after its body is
                    // stored.
                    binFJ.ContentUID = fjBody.contentUID;

                    string fjName = System.IO.Path.GetFileNameWithoutExtension(filPath);

                    MD_KCZZ_DICTIONARY cnt = new MD_KCZZ_DICTIONARY();
                    // A reused body is marked as such; Save itself inserts or updates a body by
                    // whether it is stored yet.
                    cnt.IsUpdate = bdl;
                    cnt.BinFile = binFJ;
                    cnt.BinFileBody = fjBody;
                    cnt.NA_CHILD_NAME = fjName;

                    TreeListNode node = CreateTreeListNode(pNode, cnt);
                    node.Image = utMeathod.GetImageSource(pngPath);
                    newNodes.Add(node);
                }

                // Focuses and previews the first new file, and marks the control as changed so the
                // caller can prompt for Save.
                if (newNodes.Count > 0)
                {
                    tvFJList.FocusedNode = newNodes[0];
                    tcFJList_SelectedItemChanged(null, new SelectedItemChangedEventArgs(null, null, newNodes[0].Content));
                    _isChng = true;
                }
            }
            catch (Exception ex)
            {
                // Nodes already created before the exception stay in the tree.
                WorkLog.Trace(ex);
                utMessageBox.ShowError("添加附件失败！\n" + ex.Message);
            }
            finally
            {
                tcFJList.SelectedItemChanged += tcFJList_SelectedItemChanged;
                AddImgEvent();
            }
        }

        /// <summary>
        /// 添加至添加附录集合
        /// </summary>
        /// <param name="binBody"></param>
        private bool AddToBinBodyList(ADP_SYSBINFILEBODY binBody)
        {
            if (_lstAddBinBody.Count == 0) _lstAddBinBody.Add(binBody);
            ADP_SYSBINFILEBODY fjBody = _lstAddBinBody.Find(s => s.MD5 == binBody.MD5);
            if (fjBody == null)
            {
                _lstAddBinBody.Add(binBody);
            }
            return true;
        }

        /// <summary>
        /// 判断附件是否已存在
        /// </summary>
        /// <param name="md5"></param>
        /// <param name="fjBody"></param>
        /// <returns></returns>
        private bool IsExistFJBody(string md5, out ADP_SYSBINFILEBODY fjBody)
        {
            fjBody = null;
            ADP_SYSBINFILEBODY fjBody1 = _lstAddBinBody.Find(s => s.MD5 == md5);
            if (fjBody1 != null)
            {
                fjBody = fjBody1;
                return true;
            }

            List<ADP_SYSBINFILEBODY> fjBodys = _bSysBinFileBody.GetModelList("md5 ='" + md5 + "'");
            if (fjBodys.Count > 0)
            {
                fjBody = fjBodys[0];
                AddToBinBodyList(fjBody);
                return true;
            }

            return false;
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void bbiDel_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            TreeListNode node = tvFJList.FocusedNode;
            TreeListNode pNode = node.ParentNode;
            if (pNode == null)
            {
                utMessageBox.ShowError("无法删除附件，请选择附件节点进行删除！");
                return;
            }

            MD_KCZZ_DICTIONARY nodeCnt = node.Content as MD_KCZZ_DICTIONARY;
            if (nodeCnt == null)
            {
                utMessageBox.ShowError("无法删除附件！");
                return;
            }
            string msg = string.Format("是否删除附件【{0}】？", nodeCnt.NA_CHILD_NAME);
            MessageBoxResult result = utMessageBox.ShowYesNo(msg);
            if (result != MessageBoxResult.Yes) return;

            try
            {
                ADP_SYSBINFILE sysBinFile = nodeCnt.BinFile;
                if (sysBinFile == null)
                {
                    utMessageBox.ShowError("无法删除附件！");
                    return;
                }
                //实体复制
                ADP_SYSBINFILE binFile = _bSysBinFile.Copy(sysBinFile);
                if (!IsAdd2DelList(binFile.binfileuid))
                {
                    lstDelBinfiles.Add(binFile); 
                }
                pNode.Nodes.Remove(node);
                imgFJ.Source = null;
                _isChng = true;
                tvFJList.FocusedNode = pNode;
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }
        }

        /// <summary>
        /// 是否已添加至删除集合
        /// </summary>
        /// <param name="binfileUId"></param>
        /// <returns></returns>
        private bool IsAdd2DelList(string binfileUId)
        {
            ADP_SYSBINFILE binFile = lstDelBinfiles.Find(s => s.binfileuid == binfileUId);
            return !(binFile == null);
        }

        /// <summary>
        /// Appends under the parent and expands it, so new file nodes are visible right away.
        /// </summary>
        private DevExpress.Xpf.Grid.TreeListNode CreateTreeListNode(DevExpress.Xpf.Grid.TreeListNode pNode, MD_KCZZ_DICTIONARY ndCnt)
        {
            TreeListNode thisNode = new TreeListNode(ndCnt);
            pNode.Nodes.Add(thisNode);
            pNode.ExpandAll();
            return thisNode;
        }

        /// <summary>
        /// Resets zoom and pan and locks name editing, then hides both preview panes. Category
        /// nodes show only their description, with both panes left hidden. File nodes choose the
        /// image pane or the PDF viewer from their extension and load the body bytes. A PDF that
        /// cannot be loaded gives a warning instead of an error.
        /// </summary>
        private void tcFJList_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            SetImgOri();
            UpdateNodeContent(e.OldItem);

            gridPDF.Visibility = System.Windows.Visibility.Collapsed;
            svImg.Visibility = System.Windows.Visibility.Collapsed;

            try
            {
                if (e.NewItem == null) return;
                MD_KCZZ_DICTIONARY nodeCnt = e.NewItem as MD_KCZZ_DICTIONARY;
                bsiDesc.Text = nodeCnt.NA_CHILD_DESC;

                //图片
                if (nodeCnt.BinFile == null) return;
                imgFJ.Source = null;
                if (pdfViewer1.DocumentSource != null)
                {
                    pdfViewer1.DocumentSource = null;
                }
                ADP_SYSBINFILE binFJ = nodeCnt.BinFile;
                if (binFJ == null) return;
                ADP_SYSBINFILEBODY fj = nodeCnt.BinFileBody;
                if (fj == null) return;
                string fjHou = binFJ.binfilename.Substring(binFJ.binfilename.LastIndexOf(".") + 1).ToUpper();
                if (fjHou != "PDF")
                {
                    gridPDF.Visibility = System.Windows.Visibility.Collapsed;
                    svImg.Visibility = System.Windows.Visibility.Visible;
                    imgFJ.Source = null;
                    // Decoded again from the stored bytes on every selection; nothing is cached.
                    imgFJ.Source = utMeathod.ByteArrayToBitmapImage(fj.binfile);
                }
                else
                {
                    gridPDF.Visibility = System.Windows.Visibility.Visible;
                    svImg.Visibility = System.Windows.Visibility.Collapsed;
                    try
                    {
                        pdfViewer1.DocumentSource = utMeathod.BytesToStream(fj.binfile);
                    }
                    catch 
                    {
                        utMessageBox.ShowWarning("不是有效的PDF文件，请重新上传！");                  
                    }                    
                }

            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }
        }

        /// <summary>
        /// Pending work for Save: copies of records removed from the tree, and bodies created or
        /// found while adding, keyed by MD5. InitSMJList and a successful Save both reset them.
        /// </summary>
        private List<ADP_SYSBINFILE> lstDelBinfiles = new List<ADP_SYSBINFILE>();
        private List<ADP_SYSBINFILEBODY> _lstAddBinBody = new List<ADP_SYSBINFILEBODY>();

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool Save()
        {
            bool bl = false;

            try
            {
                foreach (TreeListNode item in tvFJList.Nodes)
                {
                    if (!item.HasChildren) continue;
                    MD_KCZZ_DICTIONARY cat = item.Content as MD_KCZZ_DICTIONARY;

                    foreach (TreeListNode chdNode in item.Nodes)
                    {
                        MD_KCZZ_DICTIONARY nodeCnt = chdNode.Content as MD_KCZZ_DICTIONARY;
                        if (nodeCnt.BinFile == null || nodeCnt.BinFileBody == null) continue;

                        bool blEx = _bSysBinFile.Exists(nodeCnt.BinFile.binfileuid);
                        if (blEx) continue;//已存在附件

                        //新增附件
                        //1、保存附件
                        if (nodeCnt.BinFileBody != null)
                        {
                            // A shared body is inserted by whichever of its nodes comes first in
                            // the tree and updated by the others.
                            if (_bSysBinFileBody.Exists(nodeCnt.BinFileBody.contentUID))
                            {
                                // A body already stored, either found in the database or inserted
                                // earlier in this loop for another node, is updated, which writes
                                // its in-memory refcount.
                                bl = _bSysBinFileBody.Update(nodeCnt.BinFileBody);
                            }
                            else
                            {
                                // Inserts the body and checks it by reading it back.
                                bl = AddBinBody2DB(nodeCnt.BinFileBody);
                                if (!bl)
                                {
                                    utMessageBox.ShowError(string.Format("附件【{0}-{1}】保存失败！", cat.NA_CHILD_NAME, nodeCnt.BinFile.binfilename));
                                    return false;
                                }
                            }

                            // The record is inserted only when the body write above returned true.
                            if (bl)
                            {
                                //2、保存附件相关属性
                                bl = _bSysBinFile.Add(nodeCnt.BinFile);
                                if (!bl)
                                {
                                    utMessageBox.ShowError(string.Format("附件【{0}-{1}】保存失败！", cat.NA_CHILD_NAME, nodeCnt.BinFile.binfilename));
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            utMessageBox.ShowError(string.Format("附件【{0}-{1}】保存失败！", cat.NA_CHILD_NAME, nodeCnt.BinFile.binfilename));
                            return false;
                        }
                    }
                }

                //删除
                foreach (ADP_SYSBINFILE fj in lstDelBinfiles)
                {
                    bool blEx = _bSysBinFile.Exists(fj.binfileuid);
                    if (!blEx) continue;

                    ADP_SYSBINFILEBODY fjBody = _bSysBinFileBody.GetModel(fj.ContentUID);
                    _bSysBinFile.Delete(fj.binfileuid);

                    if (fjBody == null) continue;
                    fjBody.refcount -= 1;
                    if (fjBody.refcount < 1)
                    {
                        bl = _bSysBinFileBody.Delete(fjBody.contentUID);
                    }
                    else
                    {
                        bl = _bSysBinFileBody.Update(fjBody);
                    }
                }

                // The tree is not reloaded, so nodes keep their in-memory objects; a second Save
                // finds their records and skips them.
                _isChng = false;

                lstDelBinfiles = new List<ADP_SYSBINFILE>();
                _lstAddBinBody = new List<ADP_SYSBINFILEBODY>();

                return true;
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
            }
            return false;
        }

        /// <summary>
        /// 附件文件保存到数据库
        /// </summary>
        /// <param name="binBody"></param>
        private bool AddBinBody2DB(ADP_SYSBINFILEBODY binBody)
        {
            if (binBody == null) return false;
            //保存附件
            bool bl = _bSysBinFileBody.Add(binBody);
            if (!bl) return false;
            ADP_SYSBINFILEBODY fjBody = _bSysBinFileBody.GetModel(binBody.contentUID);

            if (fjBody != null && fjBody.binfile != null && fjBody.binfile.Length > 0) return true;
            return false;
        }

        /// <summary>
        /// 移除图片事件
        /// </summary>
        private void RemoveImgEvent()
        {
            imgFJ.MouseLeftButtonDown -= imgFJ_MouseLeftButtonDown;
            imgFJ.MouseMove -= imgFJ_MouseMove;
            imgFJ.IsEnabled = false;
        }
        /// <summary>
        /// 图片添加事件
        /// </summary>
        public void AddImgEvent()
        {
            imgFJ.MouseLeftButtonDown += imgFJ_MouseLeftButtonDown;
            imgFJ.MouseMove += imgFJ_MouseMove;
            imgFJ.IsEnabled = true;
        }

        private bool _isInit = false;

        /// <summary>
        /// Returns the preview to scale 1 with no offset; called before every preview and after a
        /// record change.
        /// </summary>
        private void SetImgOri()
        {
            stf.ScaleX = 1;
            stf.ScaleY = 1;
            _curScale = 1;
            translate.X = 0;
            translate.Y = 0;
        }


        /// <summary>
        /// While the left button is held, the image moves by the mouse movement since the last
        /// point, in gridImg coordinates. From (100,50) to (110,45), translate.X grows by 10 and
        /// translate.Y shrinks by 5. Saving p makes each move incremental.
        /// </summary>
        private void imgFJ_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (e.LeftButton != System.Windows.Input.MouseButtonState.Pressed) return;
            Point p = e.GetPosition(gridImg);
            translate.X -= mouseXY.X - p.X;
            translate.Y -= mouseXY.Y - p.Y;
            mouseXY = p;
        }

        private Point mouseXY = new Point();
        /// <summary>
        /// Sets the drag anchor so the first move starts from the press point, not from an old
        /// position.
        /// </summary>
        private void imgFJ_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            mouseXY = e.GetPosition(gridImg);
        }

        /// <summary>
        /// Zooms about the cursor. The centre is set before the scale, each notch up multiplies the
        /// scale by 1.2 and each notch down divides it by 1.2. There is a floor of 0.2 and no
        /// ceiling: 1.0 goes to 1.2, then 1.44, and 0.22 zoomed out gives about 0.183, which is
        /// raised to 0.2.
        /// </summary>
        private void imgFJ_MouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            Point p = e.GetPosition(gridImg);
            stf.CenterX = p.X;
            stf.CenterY = p.Y;

            double scale = stf.ScaleX * ((e.Delta > 0) ? 1.2 : (1 / 1.2));
            scale = Math.Max(scale, 0.2);
            _curScale = scale;
            System.Diagnostics.Debug.Print(_curScale.ToString());
            stf.ScaleX = scale;
            stf.ScaleY = scale;
        }


        private void tvFJList_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Ignores its argument and only switches name editing off, so a name can be edited only
        /// after a click on a file node.
        /// </summary>
        private void UpdateNodeContent(object oldItem)
        {
            if (colName.AllowEditing == DevExpress.Utils.DefaultBoolean.True)
            {
                colName.AllowEditing = DevExpress.Utils.DefaultBoolean.False;
            }
        }

        /// <summary>
        /// True after an add or delete, false after a load or a successful Save. Renames do not set
        /// it, because they are written at once.
        /// </summary>
        private bool _isChng=false;
        public bool IsValueChanged
        {
            get { return _isChng; }
        }

        /// <summary>
        /// Allows name editing only when the focused node is a file; clicks on categories leave
        /// editing off. A node must be focused.
        /// </summary>
        private void tvFJList_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            TreeListNode node = tvFJList.FocusedNode;
            if (node.ParentNode == null) return;

            colName.AllowEditing = DevExpress.Utils.DefaultBoolean.True;
        }

        /// <summary>
        /// A rename is written straight to the database and keeps the old extension: "scan.jpg"
        /// renamed to "id" becomes "id.jpg". An empty name gets a warning and is not written. For a
        /// file not yet saved, the in-memory record also takes the new name, and Save inserts it
        /// under that name.
        /// </summary>
        private void tvFJList_CellValueChanged(object sender, DevExpress.Xpf.Grid.TreeList.TreeListCellValueChangedEventArgs e)
        {
            string val = e.Value.ToString().Trim();
            if (string.IsNullOrEmpty(val))
            {
                utMessageBox.ShowWarning("文件名称不能为空！");
                return;
            }

            MD_KCZZ_DICTIONARY nodeCnt = e.Row as MD_KCZZ_DICTIONARY;
            ADP_SYSBINFILE fj = nodeCnt.BinFile;
            string extName = fj.binfilename.Substring(fj.binfilename.LastIndexOf(".") + 1);
            fj.binfilename = val+"."+extName;

            _bSysBinFile.Update(fj);
        }
       
        #region 工具栏查看附件与定位功能
        
        /// <summary>
        /// 查找名单
        /// </summary>
        /// <param name="sWhere"></param>
        private void InitNameList(string sWhere)
        {
            tcNameList.ItemsSource = null;
            if (string.IsNullOrEmpty(TableName) || string.IsNullOrEmpty(TableFieldName)) return;

            string sql = string.Format("select {0} from {1} where appuid ='{2}' ", TableFieldName, TableName, (AppUID ?? "").Replace("'", "''"));
            if (!string.IsNullOrEmpty(sWhere))
            {
                sql += " and "+sWhere;
            }
            DataSet ds = DbHelperOleDb.Query(sql);
            if (ds == null || ds.Tables.Count == 0) return;
            List<NameList> lst = new List<NameList>();
            NameList nameitem = null;
            foreach (DataRow item in ds.Tables[0].Rows)
            {
               nameitem = new NameList();
               nameitem.UID = Convert.ToString(item[0]);
               nameitem.Name = Convert.ToString(item[1]);
               lst.Add(nameitem);
            }
            tcNameList.ItemsSource = lst;
            if (tvNameList.Nodes.Count > 0)
            {
                tvNameList.FocusedNode = tvNameList.Nodes[0];
            }
        }

        /// <summary>
        /// Table queried for the name list.
        /// </summary>
        private string _tableName;
        /// <summary>
        /// 名单表
        /// </summary>
        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }
        /// <summary>
        /// Two comma-separated columns: the first gives each name's UID, and the second is
        /// displayed and searched.
        /// </summary>
        private string _tableFieldName;
        /// <summary>
        /// 表字段名（uid,name)
        /// </summary>
        public string TableFieldName
        {
            get { return _tableFieldName; }
            set { _tableFieldName = value; }
        }


        /// <summary>
        /// Enables the previous and next buttons by the row's position, then makes the chosen UID
        /// the LinkUID and reloads the tree, which drops unsaved changes for the previous record.
        /// </summary>
        private void tcNameList_SelectedItemChanged(object sender, DevExpress.Xpf.Grid.SelectedItemChangedEventArgs e)
        {
            TreeListNode node = tvNameList.FocusedNode;
            if (node != null)
            {
                bbiPre.IsEnabled = !(node.RowHandle == 0);
                bbiNext.IsEnabled = !(node.RowHandle == tvNameList.Nodes.Count - 1);
            }

            NameList item=e.NewItem as NameList;
            if (item == null) return;
            LinkUID = item.UID;
            InitSMJList();
            SetImgOri();
        }

        /// <summary>
        /// RowHandle is used directly as an index into Nodes; the first row does nothing.
        /// </summary>
        private void bbiPre_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            TreeListNode node = tvNameList.FocusedNode;
            if (node == null) return;
            int index = node.RowHandle;
            if (index - 1 > -1)
            {
                    TreeListNode preNode = tvNameList.Nodes[index - 1];
                    if (preNode == null) return;
                    tvNameList.FocusedNode = preNode;
            }
        }

        /// <summary>
        /// The last row does nothing; otherwise focus moves one row down, and the selection handler
        /// reloads the files.
        /// </summary>
        private void bbiNext_ItemClick(object sender, DevExpress.Xpf.Bars.ItemClickEventArgs e)
        {
            TreeListNode node = tvNameList.FocusedNode;
            if (node == null) return;
            int index = node.RowHandle;
            if (index + 1 < tvNameList.Nodes.Count)
            {
                TreeListNode nextNode = tvNameList.Nodes[index + 1];
                if (nextNode == null) return;
                tvNameList.FocusedNode = nextNode;
            }
        }

        /// <summary>
        /// One row of the name list, filled from the first two columns of the query.
        /// </summary>
        class NameList
        {
            private string _Name;

            public string Name
            {
                get { return _Name; }
                set { _Name = value; }
            }
            private string _UID;

            public string UID
            {
                get { return _UID; }
                set { _UID = value; }
            }

        }

        /// <summary>
        /// 查询
        /// </summary>
        private void beiSearch_EditValueChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            string sWhere=Convert.ToString(beiSearch.EditValue);
            string sqlWhere = string.Format("{0} like '%{1}%'",_tableFieldName.Split(',')[1],sWhere.Replace("'", "''"));
            InitNameList(sqlWhere);
        }  
        #endregion

        private void imgFJ_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            imgFJ.ReleaseMouseCapture();
        }

        /// <summary>
        /// Writes the focused file's body bytes to a PDF named "pdf" plus a yyyyMMddHHmmss stamp in
        /// PdfBuffer under the application folder. It then opens that file with the shell's default
        /// handler. DeleteDir handles an existing buffer folder; otherwise the folder is created.
        /// Disposing the Process object after Start releases only the handle, so the opened viewer
        /// keeps running.
        /// </summary>
        private void pdfViewer1_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (tvFJList.FocusedNode == null) return;
            MD_KCZZ_DICTIONARY nodeCnt = tvFJList.FocusedNode.Content as MD_KCZZ_DICTIONARY;
            if (nodeCnt == null) return;
            ADP_SYSBINFILEBODY fj = nodeCnt.BinFileBody;
            if (fj == null) return;

            string pdfBuf = AppDomain.CurrentDomain.BaseDirectory + @"PdfBuffer";//文件临时存放路径

            if (Directory.Exists(pdfBuf))
            {
                utMeathod.DeleteDir(pdfBuf);//清空pdf临时文件夹
            }
            else
            {
                Directory.CreateDirectory(pdfBuf);
            }
            try
            {
                string pdfPath = System.IO.Path.Combine(pdfBuf, "pdf" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".pdf");            
                bool bl = utMeathod.Byte2File(fj.binfile, pdfPath);
                if (!bl)
                {
                    return;
                }
                if (!File.Exists(pdfPath)) return;
                using (Process pdfProcess = new Process()
                {
                    StartInfo = new ProcessStartInfo(pdfPath)
                    {
                        UseShellExecute = true,
                    }
                })
                {
                    pdfProcess.Start();
                }
            }
            catch (Exception ex)
            {
                WorkLog.Trace(ex);
                utMessageBox.ShowWarning("打开失败！");
            }
            finally
            {
            }
        }
    }
}
