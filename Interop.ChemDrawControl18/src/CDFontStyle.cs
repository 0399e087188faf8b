/*
 * Font style bits that combine by bitwise OR, with Plain as 0 meaning no bits set.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDFontStyle 
    /// </summary>
    public enum CDFontStyle
    {
        kCDFontStylePlain = 0,
        kCDFontStyleBold = 1,
        kCDFontStyleItalic = 2,
        kCDFontStyleUnderline = 4,
        kCDFontStyleOutline = 8,
        kCDFontStyleShadow = 16,
        kCDFontStyleSubscript = 32,
        kCDFontStyleSuperscript = 64,
        /// <summary>
        /// Formula is 96 = Subscript 32 | Superscript 64.
        /// </summary>
        kCDFontStyleFormula = 96,
    }
}
