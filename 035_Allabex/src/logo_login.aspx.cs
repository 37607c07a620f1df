/*
 * Builds the login logo as a PNG by drawing the configured user application name, centred and with
 * a drop shadow, onto an embedded image, and writes it straight to the response. The font starts
 * at 30 points and shrinks one point at a time until the measured text fits the image width. An
 * empty name is used when no application name is set.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Allabex.Core.Configuration;
using Allabex.Core.ResourcesHelper;

/// <summary>
/// Формирует картинку с именем модуля на Логотипе
/// </summary>
public partial class Logo : System.Web.UI.Page
{
    #region Properties

    protected new System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)this.Context.Profile; }
    }
    protected new ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)this.Context.ApplicationInstance; }
    }

    #endregion

    #region Page_Load
    protected void Page_Load(object sender, EventArgs e)
    {
        SetDrawProductName();
    }
    #endregion

    #region SetDrawProductName
    /// <summary>
    /// Формирует картинку с именем модуля на Логотипе
    /// </summary>
    private void SetDrawProductName()
    {
        // определяем имя продукта
        string name = !String.IsNullOrEmpty(SystemSettings.Instance.UserApplicationName) ? SystemSettings.Instance.UserApplicationName : "";
        // Upper bound of the font size, and the loop below only ever decreases it.
        int startFontSize = 30;
        using (var image = ResourceHelper.LoadImage("Allabex.Core.Resources.images.login.png", true))
        {
            using (Graphics gr = Graphics.FromImage(image))
            {
				gr.CompositingQuality = CompositingQuality.HighQuality;
                Font fntLbl = new Font("Arial", startFontSize, FontStyle.Bold);
                // Stops once the text fits or the size reaches zero, so if "Name" at 30pt measures
                // 320px on a 300px image, 29pt is tried next.
                while (gr.MeasureString(name, fntLbl).Width > image.Width && startFontSize > 0)
                {
                    startFontSize--;
                    // The old font is disposed before it is replaced so each discarded size
                    // releases its GDI+ handle.
                    fntLbl.Dispose();
                    fntLbl = new Font("Arial", startFontSize, FontStyle.Bold);
                }
                // рисуем тень
                SolidBrush brushShade = new SolidBrush(Color.Black);
                // Centres the text, so a 300px image with 200px text gives sX = (300 - 200) / 2 =
                // 50.
                int sX = (image.Width - (int)gr.MeasureString(name, fntLbl).Width) / 2;
                int sY = (image.Height - (int)gr.MeasureString(name, fntLbl).Height) / 2;
                // The shadow is drawn first, 2px right and down, so the name drawn next covers all
                // of it except that offset.
                gr.DrawString(name, fntLbl, brushShade, sX + 2, sY + 2);
                // рисуем само имя
                SolidBrush brushLbl = new SolidBrush(Color.Azure);
                gr.DrawString(name, fntLbl, brushLbl, sX, sY);

                // The content type is set before the PNG bytes are written to the output stream.
                Response.ContentType = "image/png";
                image.Save(Response.OutputStream, ImageFormat.Png);
            }
        }
    }
    #endregion
}
