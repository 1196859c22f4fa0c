/*
 * A pick-list dialog built in code: a search box above a read-only full-row grid, with OK and
 * Cancel below. OnLoad decides once whether the caller supplied rows in grdShow. After that, every
 * search either filters that view in memory or queries sBill again from the database. Callers set
 * the public fields before showing the form and read OKTag afterwards.
 */
using System;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Pub_Class;
using SQLHelper;

namespace Pub_Control
{
    /// <summary>
    /// 选择列表：显示调用方放入 grdShow 的行（按 txtFindInfo 过滤其文本列）；未放入时列出 sBill 中符合 sSQLWhere、按 txtFindInfo 查找的行
    /// </summary>
    public class frmHlpInfo_View : Form
    {
        public string sTitle = "";      //标题
        public string sBill = "";       //表或视图名
        public string sSQLWhere = "";   //附加条件，如 " and HStopflag=0"
        public string sOtherItem = "";
        public ClsPub.Enum_OKTag OKTag = ClsPub.Enum_OKTag.Cancel;
        public TextBox txtFindInfo = new TextBox();
        public DataGridView grdShow = new DataGridView();
        private bool bList = false;     //由本窗体列出 sBill

        public frmHlpInfo_View()
        {
            Button cmdOK = new Button();
            Button cmdCancel = new Button();
            Panel pnlButton = new Panel();
            cmdOK.Text = "确定";
            cmdOK.Click += cmdOK_Click;
            cmdCancel.Text = "取消";
            cmdCancel.Left = 90;
            cmdCancel.Click += cmdCancel_Click;
            pnlButton.Controls.Add(cmdOK);
            pnlButton.Controls.Add(cmdCancel);
            pnlButton.Dock = DockStyle.Bottom;
            pnlButton.Height = 30;
            txtFindInfo.Dock = DockStyle.Top;
            txtFindInfo.TextChanged += txtFindInfo_TextChanged;
            grdShow.Dock = DockStyle.Fill;
            grdShow.ReadOnly = true;
            grdShow.AllowUserToAddRows = false;
            grdShow.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // The grid is added first because WinForms docks the last-added control first, so the
            // panel and search box take their edges and the grid fills what is left.
            Controls.Add(grdShow);
            Controls.Add(txtFindInfo);
            Controls.Add(pnlButton);
            AcceptButton = cmdOK;
            CancelButton = cmdCancel;
            StartPosition = FormStartPosition.CenterScreen;
            Width = 600;
            Height = 400;
        }

        protected override void OnLoad(EventArgs e)
        {
            Text = sTitle;
            // A DataSource supplied by the caller must be a DataView, since ShowList casts it.
            bList = grdShow.DataSource == null;
            ShowList();
            base.OnLoad(e);
        }

        private void ShowList()
        {
            try
            {
                if (!bList)     //调用方放入的行：按查找内容在文本列中过滤
                {
                    DataView oView = (DataView)grdShow.DataSource;
                    // Quotes are doubled and [ ] * % are bracketed so that DataView's LIKE takes
                    // them literally: "50%" becomes like '%50[%]%'.
                    string sFind = Regex.Replace(txtFindInfo.Text.Trim().Replace("'", "''"), @"[\[\]*%]", "[$0]");
                    // Only string columns are searched; if there are none, the filter is "" and
                    // every row shows.
                    oView.RowFilter = string.Join(" or ", oView.Table.Columns.Cast<DataColumn>().Where(c => c.DataType == typeof(string))
                        .Select(c => "IsNull([" + c.ColumnName + "],'') like '%" + sFind + "%'"));
                    return;
                }
                ClsCN oCn = new ClsCN();
                // Only the search text is a parameter; sBill and sSQLWhere go into the SQL as
                // given, and sBill needs HNumber and HName columns.
                grdShow.DataSource = oCn.RunProcReturn("Select * from " + sBill + " where (HNumber like @p0 or HName like @p0) " + sSQLWhere + " Order by HNumber",
                    sBill, "%" + txtFindInfo.Text.Trim() + "%").Tables[0].DefaultView;
                oCn.CnClose();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        private void txtFindInfo_TextChanged(object sender, EventArgs e)
        {
            // Before the form exists, a preset search text runs no query; the first ShowList in
            // OnLoad then uses it.
            if (Created)
                ShowList();
        }

        private void cmdOK_Click(object sender, EventArgs e)
        {
            OKTag = ClsPub.Enum_OKTag.OK_Tag;
            Close();
        }

        private void cmdCancel_Click(object sender, EventArgs e)
        {
            OKTag = ClsPub.Enum_OKTag.Cancel;
            Close();
        }
    }
}
