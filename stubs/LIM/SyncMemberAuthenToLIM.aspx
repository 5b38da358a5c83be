<%-- Stand-in for the loyalty server (LIM), which can't be had here. Answers code|text: 00 success, 99 failure.
     action=1: 00|MemberID when that member has a loyaltymemberinfo record; action=0: 00| and how many are decided. --%>
<%@ Page Language="C#" %>
<%@ Import Namespace="MySql.Data.MySqlClient" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        string action = Request.QueryString["action"];
        string memberID = Request.QueryString["MemberID"];
        Response.ContentType = "text/plain";
        if (String.IsNullOrEmpty(Request.QueryString["RequestID"]))
        {
            Response.Write("99|RequestID is missing");
            return;
        }
        using (MySqlConnection conn = new MySqlConnection(ConfigurationManager.ConnectionStrings["POSMySQL"].ConnectionString))
        {
            conn.Open();
            if (action == "1")
            {
                MySqlCommand cmd = new MySqlCommand("SELECT COUNT(*) FROM loyaltymemberinfo WHERE MemberID = @MemberID", conn);
                cmd.Parameters.AddWithValue("@MemberID", memberID);
                Response.Write(Convert.ToInt32(cmd.ExecuteScalar()) > 0 ? "00|" + memberID : "99|no loyalty member info for MemberID " + memberID);
            }
            else if (action == "0")
            {
                MySqlCommand cmd = new MySqlCommand("SELECT COUNT(*) FROM loyaltymemberinfo WHERE AuthenStatus IN (1, 99)", conn);
                Response.Write("00|" + cmd.ExecuteScalar());
            }
            else
            {
                Response.Write("99|unknown action");
            }
        }
    }
</script>
