/*
 * Lists loyalty member records, joined with their member and group rows, in a grid that the
 * operator can filter, sort and page, and lets each row be marked Approved (status 1) or Cancel
 * (status 99). Page_Load runs on every request: it sets the labels and opens the shared
 * connection, binds the unfiltered list on the first request, and on later postbacks routes custom
 * event targets to updateSingleRow or clearSingleRow. Button1_Click builds a filter clause and
 * keeps it in Session["sqlOption"], so paging and sorting can pass it back to showData. The bulk
 * submit writes statuses locally before calling the remote sync page. The single-row send calls
 * the remote page first and writes only when it answers "00".
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using POSMySQL.POSControl;
using System.IO;
using System.Net;
using MySql.Data.MySqlClient;
using System.Text;

public partial class SyncDataToLIM_ApproveLoyaltyMember : System.Web.UI.Page
{
    protected Label Label1;
    protected Label lbHeader;
    protected Label lbTypeFilter;
    protected RadioButtonList radioListType;
    protected TextBox txtFilter;
    protected Label lbAuthenStatus;
    protected DropDownList ddlAuthenStatus;
    protected Label Label2;
    protected TextBox txtInsertDate;
    protected ImageButton ImgBtnInsert;
    protected AjaxControlToolkit.CalendarExtender CalendarInsert;
    protected Button Button1;
    protected Label lbTableHeader;
    protected GridView GridRedeem;
    protected UpdatePanel UpdatePanel1;
    protected Button btnSubmit;

    /// <summary>
    /// Replaced on every request by objDB.EstablishConnection() in Page_Load and closed in
    /// OnUnload, so every query in the page's handlers runs on this connection.
    /// </summary>
    MySqlConnection Conn = new MySqlConnection();
    CDBUtil objDB = new CDBUtil();
    public string optionCmd = "";
    public string script = "";
    /// <summary>
    /// Backing field for the sortOrder property; the value that lasts between postbacks is the copy
    /// kept in ViewState["sortOrder"].
    /// </summary>
    private string _sortOrder = "";

    protected void Page_Load(object sender, EventArgs e)
    {

        // The default of 2 selects the first label branch in setLbTheme and
        // createRadioListTypeFilter; any other value selects the English labels.
        if (Session["LangID"] == null)
            Session["LangID"] = 2;

        string strOption = "";

        // The returned string is discarded. The call is made because it registers the __doPostBack
        // client script, which the custom event targets checked below arrive through.
        ClientScript.GetPostBackEventReference(this, string.Empty);

        int lang = Convert.ToInt32(Session["LangID"]);

        // Runs on postbacks too, because the grid column header texts are set in code and must be
        // in place before any rebind.
        setLbTheme(lang);

        // A new connection is opened for each request, including postbacks, before any handler
        // needs it.
        Conn = objDB.EstablishConnection();

        // The filter controls are filled only on the first request; on postback their items come
        // back from view state, and inserting them again would duplicate them.
        if (!IsPostBack)
        {
            createRadioListTypeFilter(lang);
            createDDListAuthenStatus();
            // An empty option adds no condition after WHERE 1=1, so every joined member is listed,
            // unsorted beyond the SQL ORDER BY.
            showData(strOption, 0, "", "");
        }
        else
        {
            string eventSource = "";
            string eventArgument = "";

            // postEventSourceID and postEventArgumentID name the hidden event target and argument
            // fields. Ordinary button postbacks leave the target empty, match neither branch
            // below, and their own click handler runs later in the page lifecycle.
            if (Request[postEventSourceID] == null) eventSource = string.Empty;
            else
                eventSource = Request[postEventSourceID];

            if (Request[postEventArgumentID] == null) eventArgument = string.Empty;
            else
                eventArgument = Request[postEventArgumentID];

            // The event argument is compared with cell 0 of each grid row in updateSingleRow and
            // used as the MemberID in clearSingleRow.
            if (eventSource == "MyServerSideFunction")
            {
                updateSingleRow(eventArgument);
            }
            else if (eventSource == "MyClearFunction")
            {
                clearSingleRow(eventArgument);
            }
        }


    }

    /// <summary>
    /// Grid column indexes are hard-coded throughout the page: 0 is the member ID, 7 the status, 8
    /// and 9 hold the approve and cancel radios, and 10 and 11 the send and clear links. Only
    /// columns 1–4, 6 and 7 get header text here.
    /// </summary>
    protected void setLbTheme(int lang)
    {

        if (lang == 2)
        {

            Label1.Text = "ยืนยันข้อมูล Loyalty Member";
            lbHeader.Text = "ยืนยันข้อมูล Loyalty Member";
            lbTypeFilter.Text = "ค้นหาข้อมูล";
            lbAuthenStatus.Text = "สถานะ";
            Button1.Text = "สร้างรายงาน";
            //----Table Zone-----//
            GridRedeem.EmptyDataText = "ไม่พบข้อมูลที่ทำการค้นหา";
            GridRedeem.Columns[1].HeaderText = "รหัสรายการ";
            GridRedeem.Columns[2].HeaderText = "ชื่อกลุ่ม";
            GridRedeem.Columns[3].HeaderText = "ชื่อ";
            GridRedeem.Columns[4].HeaderText = "นามสกุล";
            GridRedeem.Columns[6].HeaderText = "วันที่เพิ่มข้อมูล";
            GridRedeem.Columns[7].HeaderText = "สถานะ";
        }
        else
        {

            Label1.Text = "Approve Loyalty Member Data";
            lbHeader.Text = "Approve Loyalty Member Data";
            lbTypeFilter.Text = "Search";
            lbAuthenStatus.Text = "Status";
            Button1.Text = "Reporting";
            //----Table Zone-----
            GridRedeem.EmptyDataText = "No data";
            GridRedeem.Columns[1].HeaderText = "Member Code";
            GridRedeem.Columns[2].HeaderText = "Member Group Name";
            GridRedeem.Columns[3].HeaderText = "First Name";
            GridRedeem.Columns[4].HeaderText = "Last Name";
            GridRedeem.Columns[6].HeaderText = "Insert Date";
            GridRedeem.Columns[7].HeaderText = "Status";
        }
    }

    /// <summary>
    /// The item values 0–3 are the cases Button1_Click switches on. Only the display text changes
    /// with the language, so the filter logic is the same either way.
    /// </summary>
    protected void createRadioListTypeFilter(int lang)
    {
        if (lang == 2)
        {
            radioListType.Items.Insert(0, "รหัสรายการ");
            radioListType.Items[0].Value = "0";

            radioListType.Items.Insert(1, "ชื่อ");
            radioListType.Items[1].Value = "1";

            radioListType.Items.Insert(2, "นามสกุล");
            radioListType.Items[2].Value = "2";

            radioListType.Items.Insert(3, "E-mail");
            radioListType.Items[3].Value = "3";
        }
        else
        {

            radioListType.Items.Insert(0, "Member Code");
            radioListType.Items[0].Value = "0";

            radioListType.Items.Insert(1, "First Name");
            radioListType.Items[1].Value = "1";

            radioListType.Items.Insert(2, "Last Name");
            radioListType.Items[2].Value = "2";

            radioListType.Items.Insert(3, "E-mail");
            radioListType.Items[3].Value = "3";
        }

        // Preselecting item 0 makes Member Code the default search field, so SelectedValue is
        // never empty in Button1_Click.
        radioListType.Items[0].Selected = true;
    }

    /// <summary>
    /// The values are AuthenStatus codes: 0 pending, 1 approved, 99 cancel. The value -1 tells
    /// Button1_Click to add no status condition.
    /// </summary>
    protected void createDDListAuthenStatus()
    {

        ddlAuthenStatus.Items.Insert(0, "All Status");
        ddlAuthenStatus.Items[0].Value = "-1";

        ddlAuthenStatus.Items.Insert(1, "Pending");
        ddlAuthenStatus.Items[1].Value = "0";

        ddlAuthenStatus.Items.Insert(2, "Approved");
        ddlAuthenStatus.Items[2].Value = "1";

        ddlAuthenStatus.Items.Insert(3, "Cancel");
        ddlAuthenStatus.Items[3].Value = "99";
    }

    /// <summary>
    /// Returns every membergroup row with deleted = 0, read over the shared connection.
    /// </summary>
    protected DataTable createDDListStatus()
    {
        string strCmd = "select * from membergroup where deleted = 0";
        DataTable dt = objDB.List(strCmd, Conn);
        return dt;
    }

    /// <summary>
    /// option is appended verbatim after WHERE 1=1, so it must be empty or a series of AND clauses
    /// as built by Button1_Click. sortExp and sortDir are applied to the DataView after the query,
    /// not in SQL.
    /// </summary>
    public void showData(string option, int offset, string sortExp, string sortDir)
    {
        try
        {
            string sqlCmd = "";
            string filter = "";

            int cntApproved = 0;
            int cntCancel = 0;

            DataRow[] dr;
            DataRow[] dr2;
            DataView dv;

            DataTable dt = new DataTable();

            #region Count Authen Status
            // The counts read the whole loyaltymemberinfo table, without the filter or the joins,
            // so the header totals stay the same whatever filter is active.
            sqlCmd = "SELECT *";
            sqlCmd += "\r\n FROM loyaltymemberinfo AS l";
            sqlCmd += "\r\n WHERE 1=1";

            dt = objDB.List(sqlCmd, Conn);

            filter = "AuthenStatus = 1";

            dr = dt.Select(filter);
            // GetUpperBound(0) is -1 for an empty result, so this test is the same as Length > 0.
            // For example, three rows with AuthenStatus 1 give cntApproved = 3.
            if (dr.GetUpperBound(0) >= 0)
            {
                cntApproved = dr.Length;
            }
            else
            {
                cntApproved = 0;
            }

            filter = "AuthenStatus = 99";

            dr2 = dt.Select(filter);
            if (dr2.GetUpperBound(0) >= 0)
            {
                cntCancel = dr2.Length;
            }
            else
            {
                cntCancel = 0;
            }

            // Shows the total, approved and cancelled counts; pending rows are not counted
            // separately.
            lbTableHeader.Text = ""
                + "Loyalty Member:" + dt.Rows.Count + " คน   Approved:" + cntApproved + "  คน  Cancel:" + cntCancel + "  คน";

            #endregion

            //--Show Redeem--//
            sqlCmd = "SELECT l.MemberID,l.MemberTypeID,l.AuthenStatus,l.InsertDateTime,m.MemberCode,m.MemberFirstName,m.MemberLastName,m.MemberEmail,g.MemberGroupID,g.MemberGroupName";
            sqlCmd += "\r\n FROM loyaltymemberinfo AS l";
            // The inner joins drop any loyalty row whose member is missing, deleted or not stored
            // with LangID 2, or whose group is missing. The grid can therefore show fewer rows
            // than the header total.
            sqlCmd += "\r\n JOIN members AS m ON(l.MemberID=m.MemberID AND m.Deleted=0 AND m.LangID=2)";
            sqlCmd += "\r\n JOIN membergroup AS g ON(m.MemberGroupID=g.MemberGroupID)";
            sqlCmd += "\r\n WHERE 1=1";
            sqlCmd += "\r\n " + option;
            sqlCmd += "\r\n ORDER BY l.MemberTypeID,l.MemberID";

            dt = objDB.List(sqlCmd, Conn);

            dv = dt.DefaultView;
            // The sort expression is stored even when empty, so GridRedeem_PageIndexChanging can
            // reapply the current column when the page changes.
            ViewState["sortExp"] = sortExp;
            if (sortExp != string.Empty)
            {
                // For example, sortExp "MemberCode" with sortDir "desc" gives the DataView sort
                // "MemberCode desc".
                dv.Sort = string.Format("{0} {1}", sortExp, sortDir);
            }

            GridRedeem.DataSource = dv;
            GridRedeem.DataBind();

            // With no matching rows there is nothing to approve, so the bulk submit button is
            // hidden.
            if (dt.Rows.Count == 0)
            {
                btnSubmit.Visible = false;
            }
            else
            {
                btnSubmit.Visible = true;
            }
        }
        catch (Exception ex)
        {
            // Any failure in either query or in binding ends here with a generic alert; the grid
            // keeps whatever it held before.
            this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('No Response');</script>");
        }
    }

    protected void GridRedeem_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        // PageIndex must be set before rebinding so the grid shows the requested page of the full
        // result.
        GridRedeem.PageIndex = e.NewPageIndex;
        
        // Reads ViewState["sortOrder"] directly instead of the sortOrder property, whose getter
        // would flip the direction on every page change.
        showData(Convert.ToString(Session["sqlOption"]), e.NewPageIndex * GridRedeem.PageSize, Convert.ToString(ViewState["sortExp"]), Convert.ToString(ViewState["sortOrder"]));
    }

    /// <summary>
    /// DataItem is only read inside the DataRow check, because header and footer rows carry no data
    /// item.
    /// </summary>
    protected void GridRedeem_RowDataBound(object sender, GridViewRowEventArgs e)
    {

        string _Singleid = "";

        //--Create Color Menu---//
        DataRowView dr = (DataRowView)e.Row.DataItem;

        if (e.Row.RowType == DataControlRowType.DataRow)
        {


            e.Row.Attributes.Add("onmouseover", "currentcolor=this.style.backgroundColor;this.style.backgroundColor='#CCCCCC'");
            e.Row.Attributes.Add("onmouseout", "this.style.backgroundColor=currentcolor");

            #region Display AuthenStatus
            // Status codes other than 0, 99 and 1 leave the cell's bound text unchanged.
            if (dr["AuthenStatus"].ToString() == "0")
            {
                e.Row.Cells[7].Text = "<span style=\"color:black;\">Pending</span>";
            }
            else if (dr["AuthenStatus"].ToString() == "99")
            {
                e.Row.Cells[7].Text = "<span style=\"color:red;\">Cancel</span>";
            }
            else if (dr["AuthenStatus"].ToString() == "1")
            {
                e.Row.Cells[7].Text = "<span style=\"color:green;\">Send</span>";
            }
            #endregion

            #region Set Status RadioButton Sta
            // Prechecks the radio that matches the stored status, so a later bulk submit writes
            // the same value again. Pending rows leave both radios unchecked and are skipped by
            // btnSubmit_Click.
            if (dr["AuthenStatus"].ToString() == "1")
            {
                ((RadioButton)e.Row.Cells[8].FindControl("rdApprove")).Checked = true;
            }
            else if (dr["AuthenStatus"].ToString() == "99")
            {
                ((RadioButton)e.Row.Cells[9].FindControl("rdCancel")).Checked = true;
            }
            #endregion

            //----Edit Zone----//
            e.Row.Cells[2].Text = "<a href=\"javascript: void(0)\" onclick =\"window.open('ChangeMemberGroup.aspx?groupId="
                + dr["MemberGroupID"] + "&memId=" + e.Row.Cells[0].Text + "','','width=600,height=600,location=no,resizable=yes,scrollbars=yes');return false;\">"
                + e.Row.Cells[2].Text + "</a>";

            //----Send Zone----//
            _Singleid = e.Row.Cells[0].Text + "','" + Uri.EscapeDataString(HttpUtility.JavaScriptStringEncode(HttpUtility.HtmlDecode(e.Row.Cells[3].Text + " " + e.Row.Cells[4].Text)));
            // The row ID is joined to the encoded name with "','", so the link calls the script
            // function with two string arguments. For example, ID 15 with "Ann" and "Lee" gives
            // UpdateSingleRow('15','Ann%20Lee'). The name is HTML-decoded from the cells,
            // JavaScript-string-encoded, then URL-escaped. The clear link built below uses the
            // same two arguments.
            e.Row.Cells[10].Text = "<a href=\"javascript:UpdateSingleRow('" + _Singleid + "');\">Send</a>";

            //----Clear Zone----//
            e.Row.Cells[11].Text = "<a href=\"javascript:ClearSingleRow('" + _Singleid + "');\">Clear</a>";
        }
    }

    /// <summary>
    /// The connection is closed only after the whole page lifecycle, so every handler above can
    /// still use it.
    /// </summary>
    protected override void OnUnload(EventArgs e)
    {
        base.OnUnload(e);
        Conn.Close();
    }

    /// <summary>
    /// GridRedeem.Rows holds only the rows of the page currently shown, so only those members are
    /// updated. Each checked row adds one UPDATE ending in a semicolon, and all of them run as one
    /// batch.
    /// </summary>
    protected void btnSubmit_Click(object sender, EventArgs e)
    {
        string sqlCmd = "";
        string result = "";

        int rows = 0;
        int selectID = 0;

        bool rdApproved;
        bool rdCancel;

        string[] arrResponse = null;

        #region Update Authen Status
        foreach (GridViewRow gRow in GridRedeem.Rows)
        {
            rdApproved = ((RadioButton)gRow.Cells[8].FindControl("rdApprove")).Checked;
            rdCancel = ((RadioButton)gRow.Cells[9].FindControl("rdCancel")).Checked;

            if (rdApproved || rdCancel)
            {
                rows++;
                // If both radios are checked, approve is tested first, so the row is stored as 1.
                if (rdApproved)
                {
                    selectID = 1;
                }
                else if (rdCancel)
                {
                    selectID = 99;
                }

                sqlCmd += "\r\n UPDATE loyaltymemberinfo SET AuthenStatus = " + selectID;
                sqlCmd += "\r\n WHERE MemberID = " + gRow.Cells[0].Text + ";";

            }
        }
        #endregion

        // When no row is checked, only the script field is set; no database write or remote
        // request is made.
        if (rows == 0)
        {
            script = "alert('ยังไม่ได้เลือกรายการ');";
        }
        else
        {
            #region Response Server
            try
            {
                //Update LIM//
                if (sqlCmd != "")
                {
                    // The local statuses are written before the remote call, so they stay changed
                    // even if that call fails or answers with an error code.
                    objDB.sqlExecute(sqlCmd, Conn);
                }

                // action=0 asks for a bulk sync. Each request gets a fresh GUID as its RequestID.
                string action = "http://" + System.Web.Configuration.WebConfigurationManager.AppSettings["LoyaltyServiceName"].ToString() + "/SyncMemberAuthenToLIM.aspx?action=0&RequestID=" + Guid.NewGuid().ToString();
                string strRequestUrl = string.Format(action, Request.Url.Authority);
                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(strRequestUrl);
                httpRequest.Method = "POST";
                httpRequest.ContentType = "application/x-www-form-urlencoded";
                httpRequest.Credentials = CredentialCache.DefaultCredentials;
                // The POST carries an empty body: the request stream is opened and closed at once,
                // and the parameters travel only in the query string.
                Stream stream = httpRequest.GetRequestStream();
                stream.Close();
                WebResponse httpResponse = httpRequest.GetResponse();
                stream = httpResponse.GetResponseStream();
                StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.Default);
                result = streamReader.ReadToEnd();
                streamReader.Close();

                // The raw reply is also written straight into the page output, ahead of the alert
                // script.
                Response.Write(result);

                httpResponse.Close();

                // The reply is read as '|'-separated fields, and the first field, stripped of
                // CR/LF and trimmed, is the result code. For example, "00|OK\r\n" gives "00",
                // which shows success and reloads the page.
                arrResponse = result.Split(new Char[] { '|' });

                string responseCode = "";

                responseCode = arrResponse[0].Replace("\r", "").Replace("\n", "").Trim();

                if (responseCode == "00")
                {
                    this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('Send Success');window.location = 'ApproveLoyaltyMember.aspx';</script>");
                }
                else if (responseCode == "99")
                {
                    this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('Send Failed');</script>");
                }
                else
                {
                    this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('No Response Value');</script>");
                }
            }
            catch (Exception ex)
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('No Response');</script>");
            }
            #endregion
        }
    }

    /// <summary>
    /// Finds the grid row whose cell 0 equals id; that row must be on the page currently shown, or
    /// rows stays 0 and nothing is sent. If the row is found but neither radio is checked, selectID
    /// stays 0 and the status written on success is pending.
    /// </summary>
    protected void updateSingleRow(string id)
    {
        try
        {
            string sqlCmd = "";
            string result = "";

            int rows = 0;
            int selectID = 0;

            bool rdApproved;
            bool rdCancel;

            string[] arrResponse = null;

            #region Update Authen Status
            foreach (GridViewRow gRow in GridRedeem.Rows)
            {
                if (gRow.Cells[0].Text == id)
                {
                    rows++;
                    rdApproved = ((RadioButton)gRow.Cells[8].FindControl("rdApprove")).Checked;
                    rdCancel = ((RadioButton)gRow.Cells[9].FindControl("rdCancel")).Checked;

                    if (rdApproved || rdCancel)
                    {

                        if (rdApproved)
                        {
                            selectID = 1;
                        }
                        else if (rdCancel)
                        {
                            selectID = 99;
                        }
                    }
                }
            }
            #endregion

            #region Response Server
            
                if (rows != 0)
                {
                    // The statement is built here but run only after the remote page answers "00",
                    // so the local status changes only when the remote side accepts it.
                    sqlCmd = "UPDATE loyaltymemberinfo SET AuthenStatus = " + selectID;
                    sqlCmd += "\r\n WHERE MemberID = '" + MySqlHelper.EscapeString(id) + "'";

                    // action=1 asks the remote page to sync a single member, named by the MemberID
                    // parameter.
                    string action = "http://" + System.Web.Configuration.WebConfigurationManager.AppSettings["LoyaltyServiceName"].ToString()
                        + "/SyncMemberAuthenToLIM.aspx?action=1&RequestID=" + Guid.NewGuid().ToString() + "&MemberID=" + id;
                    string strRequestUrl = string.Format(action, "10.6.80.11");
                    HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(strRequestUrl);
                    httpRequest.Method = "POST";
                    httpRequest.ContentType = "application/x-www-form-urlencoded";
                    httpRequest.Credentials = CredentialCache.DefaultCredentials;
                    Stream stream = httpRequest.GetRequestStream();
                    stream.Close();
                    WebResponse httpResponse = httpRequest.GetResponse();
                    stream = httpResponse.GetResponseStream();
                    StreamReader streamReader = new StreamReader(stream, System.Text.Encoding.Default);
                    result = streamReader.ReadToEnd();
                    streamReader.Close();

                    Response.Write(result);

                    httpResponse.Close();

                    arrResponse = result.Split(new Char[] { '|' });

                    string responseCode = "";

                    // Codes other than "00" and "99" show no alert and leave the database
                    // unchanged.
                    responseCode = arrResponse[0].Replace("\r", "").Replace("\n", "").Trim();

                    if (responseCode == "00")
                    {
                        objDB.sqlExecute(sqlCmd, Conn);
                        this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('Send Success');window.location = 'ApproveLoyaltyMember.aspx';</script>");
                    }
                    else if (responseCode == "99")
                    {
                        this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('Send Failed');</script>");
                    }
                }
            
            #endregion
        }
        catch (Exception ex)
        {
            this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('No Response');</script>");
        }
    }

    /// <summary>
    /// Deletes every loyaltymemberinfo row with the given MemberID, but only after a SELECT
    /// confirms that at least one exists. An empty id skips the query, leaves dt empty and shows
    /// the not-found alert.
    /// </summary>
    protected void clearSingleRow(string id)
    {
        try
        {
            // A null id becomes an empty string before escaping; the escaped value is used in both
            // the SELECT and the DELETE.
            string safeId = MySqlHelper.EscapeString(id ?? "");
            string sqlCmd = "SELECT * FROM loyaltymemberinfo WHERE MemberID = '" + safeId + "'";

            DataTable dt = new DataTable();

            if (id != "")
            {
                dt = objDB.List(sqlCmd, Conn);
            }

            if (dt.Rows.Count > 0)
            {
                sqlCmd = "DELETE FROM loyaltymemberinfo WHERE MemberID = '" + safeId + "'";

                if (id != "")
                {
                    objDB.sqlExecute(sqlCmd, Conn);
                    this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('Clear Success');window.location = 'ApproveLoyaltyMember.aspx';</script>");
                }
            }
            else 
            {
                this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('No member data in loyalty member info table.');</script>");
            }
        }
        catch (Exception ex)
        {
            this.Page.ClientScript.RegisterClientScriptBlock(this.Page.GetType(), "Alert", "<script type=\"text/javascript\">alert('No Response');</script>");
        }
    }

    /// <summary>
    /// Builds a series of AND clauses from the three filters. For example, type "1", text "Som" and
    /// status "0" give "AND m.MemberFirstName LIKE '%Som%'" followed by "AND l.AuthenStatus = 0".
    /// The text and date inputs are passed through MySqlHelper.EscapeString before being quoted.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string sqlOption = "";
        string typeFilter = radioListType.SelectedValue;
        string txtFilter1 = MySqlHelper.EscapeString(txtFilter.Text);
        string txtInsertDate1 = MySqlHelper.EscapeString(txtInsertDate.Text);
        string authenStatus = ddlAuthenStatus.SelectedValue;

        // An empty search text adds no name or code condition, whichever search field is selected.
        if (txtFilter1 != "")
        {
            switch (typeFilter)
            {
                case "0":
                    sqlOption += "\r\n AND m.MemberCode LIKE '%" + txtFilter1 + "%'";
                    break;
                case "1":
                    sqlOption += "\r\n AND m.MemberFirstName LIKE '%" + txtFilter1 + "%'";
                    break;
                case "2":
                    sqlOption += "\r\n AND m.MemberLastName LIKE '%" + txtFilter1 + "%'";
                    break;
                case "3":
                    sqlOption += "\r\n AND m.MemberEmail LIKE '%" + txtFilter1 + "%'";
                    break;
            }
        }

        int authenStatusValue;
        // The -1 "All Status" value adds nothing, and TryParse lets only an integer reach the
        // clause.
        if (authenStatus != "-1" && int.TryParse(authenStatus, out authenStatusValue))
        {
            sqlOption += "\r\n AND l.AuthenStatus = " + authenStatusValue;
        }

        if (txtInsertDate1 != "")
        {
            // Compares only the date part of InsertDateTime, so records inserted at any time on
            // that day match.
            sqlOption += "\r\n AND DATE(l.InsertDateTime) = '" + txtInsertDate1 + "'";
        }

        // Kept in session so GridRedeem_PageIndexChanging and GridRedeem_Sorting rebuild the same
        // filtered query.
        Session["sqlOption"] = sqlOption;

        showData(sqlOption, 0, "", "");
    }

    /// <summary>
    /// Reads the session filter (empty if none is set) and starts the sort from offset 0. Reading
    /// sortOrder flips the stored direction on each sort event, whichever column is clicked.
    /// </summary>
    protected void GridRedeem_Sorting(object sender, GridViewSortEventArgs e)
    {
        string filter = "";
        if (Session["sqlOption"] != null)
        {
            filter = Session["sqlOption"].ToString();
        }

        showData(filter, 0, e.SortExpression, sortOrder);
    }

    /// <summary>
    /// The getter has a side effect: every read toggles the direction and stores it. When ViewState
    /// is empty, the first read gives "desc" and the next "asc". Code that only needs the current
    /// value must read ViewState["sortOrder"] instead.
    /// </summary>
    public string sortOrder
    {
        get
        {
            if (ViewState["sortOrder"] != null)
            {
                _sortOrder = ViewState["sortOrder"].ToString();
            }

            if (_sortOrder == "desc")
            {
                _sortOrder = "asc";
            }
            else
            {
                _sortOrder = "desc";
            }
            ViewState["sortOrder"] = _sortOrder;
            return _sortOrder;
        }
        set
        {
            // The setter stores the value without toggling, in both the field and ViewState.
            _sortOrder = value;
            ViewState["sortOrder"] = value;
        }
    }

}
