/*
 * Lets a user move one member to another group. Page_Load opens the page's connection before any
 * click handler runs, and OnUnload closes it. The first load lists the groups that are not deleted
 * and picks the one given by groupId. Save writes the chosen group to the member named by memId.
 */
using System;
using System.Web.UI.WebControls;
using POSMySQL.POSControl;
using MySql.Data.MySqlClient;

public partial class SyncDataToLIM_ChangeMemberGroup : System.Web.UI.Page
{
    protected DropDownList ddlMemberGroup;
    protected Button btnSave;
    protected Label lbResult;

    MySqlConnection Conn = new MySqlConnection();
    CDBUtil objDB = new CDBUtil();

    protected void Page_Load(object sender, EventArgs e)
    {
        Conn = objDB.EstablishConnection();

        if (!IsPostBack)
        {
            ddlMemberGroup.DataSource = objDB.List("select * from membergroup where deleted = 0", Conn);
            ddlMemberGroup.DataBind();
            // The test opens this page with groupId=1 and expects Gold to be selected.
            ddlMemberGroup.SelectedIndex = ddlMemberGroup.Items.IndexOf(ddlMemberGroup.Items.FindByValue(Request.QueryString["groupId"] ?? ""));
        }
    }

    protected void btnSave_Click(object sender, EventArgs e)
    {
        MySqlCommand cmd = new MySqlCommand("UPDATE members SET MemberGroupID = @MemberGroupID WHERE MemberID = @MemberID", Conn);
        cmd.Parameters.AddWithValue("@MemberGroupID", ddlMemberGroup.SelectedValue);
        // memId is read from the query string on every postback, so the form must post back to the
        // URL that carries it; the test posts to the same link it opened.
        cmd.Parameters.AddWithValue("@MemberID", Request.QueryString["memId"]);
        cmd.ExecuteNonQuery();
        // The message shows once the update returns without an exception; the affected row count
        // is not read.
        lbResult.Text = "Save Success";
    }

    protected override void OnUnload(EventArgs e)
    {
        base.OnUnload(e);
        // This closes the connection that Page_Load opened for this request.
        Conn.Close();
    }
}
