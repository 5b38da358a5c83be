// Stand-in for AjaxControlToolkit's CalendarExtender (the package is not served here): clicking
// PopupButtonID opens the browser's own date picker, without a postback, and the picked date is
// written into TargetControlID in Format (yyyy, MM and dd are replaced).
using System.Web.UI;

namespace AjaxControlToolkit
{
    public class CalendarExtender : Control
    {
        public string TargetControlID { get; set; }
        public string PopupButtonID { get; set; }
        public string Format { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            string target = NamingContainer.FindControl(TargetControlID).ClientID;
            string button = NamingContainer.FindControl(PopupButtonID ?? TargetControlID).ClientID;
            writer.Write("<script type=\"text/javascript\">(function(){var t=document.getElementById('" + target
                + "'),b=document.getElementById('" + button + "'),f='" + (Format ?? "yyyy-MM-dd") + "';"
                + "b.onclick=function(){var p=document.createElement('input');p.type='date';b.parentNode.insertBefore(p,b.nextSibling);"
                + "p.onchange=function(){var v=p.value.split('-');if(v.length==3)t.value=f.replace('yyyy',v[0]).replace('MM',v[1]).replace('dd',v[2]);p.parentNode.removeChild(p);};"
                + "p.focus();try{p.showPicker();}catch(e){}return false;};})();</script>");
        }
    }
}
