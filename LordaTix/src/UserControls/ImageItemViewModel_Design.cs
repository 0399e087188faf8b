/*
 * Gives a design-time image item placeholder data so the view can be previewed without real files.
 * The constructor builds a path in the temp folder from a random file name, decodes the embedded
 * base64 text into a BitmapImage, and takes FileInfo from that path's file name.
 */
using System;
using System.IO;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LordaTix.UserControls
{
    /// <summary>
    /// A Design time version of <see cref="ImageItemViewModel"/>
    /// </summary>
    public class ImageItemViewModel_Design : ImageItemViewModel
    {
        #region Private Members

        /// <summary>
        /// Base64 text of the placeholder image. The line breaks inside the verbatim literal do no
        /// harm, because Convert.FromBase64String skips whitespace.
        /// </summary>
        private const string TESTIMAGE = @"iVBORw0KGgoAAAANSUhEUgAAAGQAAABkCAIAAAD/gAIDAAAAAXNSR0IArs4c6QAAAARnQU1BAACx
jwv8YQUAAAAJcEhZcwAADsMAAA7DAcdvqGQAAAO5SURBVHhe7dFbluMgDAXA2f+2emPj2MWMaCDx
M4lt6iendWVA6j8/X+DPDFo/6gOPMP1mjnuj911pxAO44HiH32Sgt3DlYY66wPM/xCP2tv+53ruE
L5/SuoQv97PziZ75iu4NHDSDD/aw21me1qbvAC5o07fZO/7J+g7msjZ9G2w9wkMaNL2Rixs0rbXp
e0+o0fE53lEQr7L+Y5cXxF/Ag2p0LLTmMxcWxF/G4wriJRZ/46qC+Ct5YkE827IPXFIQfzEPLYjn
WdDt+IL4DLw4J5thbquDc7JT8fSc7JVZfY7MyU7IADnZUyuXJTgtY+RkbTM6CoKTM0wgaHvR4ZhA
cAlGCgQNz2IH5GRXYapAUNPMfJqTXYjBcrLCgmUJLsd4gaBQD3wUCC7KkIEgV6lqDwSXZtRAEPRl
YdRAEPwuaQwEN2DgQJC8WJbqbRg7UU2yv7UEgtswdiAY9WVljB0IRs+WpXozhk9UR///EAaCmzF8
IHiyLNVbsoJEtS+rygoCdT+5qXhnFpEo+slNxTuziETRT24q3plFJIplMJiym7OL5FGpVruBdSSP
SrXaDawjeVSq1W5gHcmjUq12A+tIHpVqtZvYSIuubmQpLbq6kaW06OpGltKiqxtZSouubmQpLbq6
kaW06OpGltKiqxtZSouubmQpLbq6kaW06OpGltKiqxtZyhMau3JZZWnq66wjeVSq1W5gHcmjUq12
A+tIHpVqtRtYR/KolNXB2Hx3dpE8Kq3g5iwiUfSTm4p3ZhGJop/cVLwzi0gU/RSm+j1ZQaA+/QyU
E9VbsoJE9cmyBoL7MX+iGpc1ECaqN2P4RHX0bFkDwZ2YPFEd9WVljB0IRr/XoSUQ3IOZE9WkL+s/
AweCpLILjYHg0owaCIK+LIwaCIL6IrQHgosyZCDINbfgo0BwOcYLBIUFyxrILsRgOVnh2fw+DQQX
YrBAUPNifgcEgkswUiBoeD28YwLByRkmELStWdZAdlrGyMnaZo3tsJzshAyQkz01d2ZH5mSn4uk5
2SsLBnZwTnYSHp2TzbBsWscXxF/MQwvieRbP6ZKC+Ct5YkE825ohXVUQfxmPK4iXWDmhC2t0fAEP
qtGx0KbZ3FwQf5SnFMSrbB3ME2p0vJ3ra3SstcNIHtKm72Aua9O3wW6TeFGbvgO4oE3fZnvO4Gmv
6N7Mca/o3sP+/3BvnM1nM/hgNp/tZ/8TJ977IR6xt6PO/cfz38KVhzn8golpDuOag73pmsh8mznu
jT5w5S9Gn8EHn/Lz8xeAX/jLBf5iYwAAAABJRU5ErkJggg==";

        #endregion
        
        /// <summary>
        /// Create Instance of <see cref="ImageItemViewModel_Design"/>
        /// </summary>
        public ImageItemViewModel_Design()
        {
            ImagePath = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()); 
            Image = Base64ToImageSource(TESTIMAGE);
            // Drops the folder and the extension, so a random name such as x1y2z3a4.b5c gives
            // x1y2z3a4.
            FileInfo = Path.GetFileNameWithoutExtension(ImagePath); 
        }

        private static ImageSource Base64ToImageSource(string base64)
        {
            BitmapImage oRetVal = new BitmapImage();
            // The stream stays open after EndInit because, with the default cache option, the
            // BitmapImage may still read from it when it is first rendered.
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(base64));
            // StreamSource has to be set between BeginInit and EndInit; EndInit throws if no
            // source has been set.
            oRetVal.BeginInit();
            oRetVal.StreamSource = ms;
            oRetVal.EndInit();
            return oRetVal; 
        }

    }
}
