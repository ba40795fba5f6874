// Stand-in for AjaxControlToolkit's AsyncFileUpload (the toolkit is not available here):
// a Web Forms control that renders a file input and takes its file from the posted request.
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AjaxControlToolkit
{
    public class AsyncFileUpload : WebControl
    {
        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Input;

        public HttpPostedFile PostedFile => HttpContext.Current?.Request.Files[UniqueID];

        public bool HasFile => PostedFile != null && PostedFile.ContentLength > 0;

        public string FileName => HasFile ? Path.GetFileName(PostedFile.FileName) : "";

        public void SaveAs(string fileName) => PostedFile.SaveAs(fileName);

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Type, "file");
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            base.AddAttributesToRender(writer);
        }

        protected override void OnPreRender(System.EventArgs e)
        {
            base.OnPreRender(e);
            if (Page?.Form != null) Page.Form.Enctype = "multipart/form-data";
        }
    }
}
