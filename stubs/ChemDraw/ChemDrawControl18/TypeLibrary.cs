// Stands in for part of the ChemDraw control's type library (the vendor's outside code, not available here),
// so that the chemistry integration (005) compiles and runs. These are the type-library types that the interop
// part Interop.ChemDrawControl18 names but does not hold, and that no other part holds either. Their members are not known
// here, so they are left empty: a coclass interface (named like the object, e.g. Point) has the namespace's
// interface of that object as its base where there is one, and an IChemDraw* interface has the base that its
// coclass in the part implements beside it.
namespace ChemDrawControl18
{
    using System.Collections;

    public interface IChemDrawAnnotations : IEnumerable
    {
    }

    public interface IChemDrawArrow : IChemDrawObject
    {
    }

    public interface IChemDrawArrows : IEnumerable
    {
    }

    public interface IChemDrawAtom : IChemDrawObject
    {
    }

    public interface IChemDrawBond : IChemDrawObject
    {
    }

    public interface IChemDrawBonds : IEnumerable
    {
    }

    public interface IChemDrawBracket : IChemDrawObject
    {
    }

    public interface IChemDrawBrackets : IEnumerable
    {
    }

    public interface IChemDrawMassFragment : IChemDrawObject
    {
    }

    public interface IChemOfficeMenu
    {
    }

    public interface AltGroup
    {
    }

    public interface Annotation
    {
    }

    public interface Annotations : IChemDrawAnnotations
    {
    }

    public interface Application : IChemDrawCtlApplication
    {
    }

    public interface Arrow : IChemDrawArrow
    {
    }

    public interface Arrows : IChemDrawArrows
    {
    }

    public interface Atom : IChemDrawAtom
    {
    }

    public interface Bond : IChemDrawBond
    {
    }

    public interface Bonds : IChemDrawBonds
    {
    }

    public interface Bracket : IChemDrawBracket
    {
    }

    public interface Brackets : IChemDrawBrackets
    {
    }

    public interface Caption
    {
    }

    public interface Cell
    {
    }

    public interface Constraint : IChemDrawConstraint
    {
    }

    public interface Geometry
    {
    }

    public interface MassFragment : IChemDrawMassFragment
    {
    }

    public interface MassFragments : IChemDrawMassFragments
    {
    }

    public interface MenuBars : IChemOfficeMenuBars
    {
    }

    public interface MenuItem : IChemOfficeMenuItem
    {
    }

    public interface MenuItems : IChemOfficeMenuItems
    {
    }

    public interface Menus : IChemOfficeMenus
    {
    }

    public interface Object : IChemDrawObject
    {
    }

    public interface ObjectTag : IChemDrawObjectTag
    {
    }

    public interface Picture : IChemDrawPicture
    {
    }

    public interface PlasmidMap : IChemDrawPlasmidMap
    {
    }

    public interface PlasmidMarker : IChemDrawPlasmidMarker
    {
    }

    public interface PlasmidRegion : IChemDrawPlasmidRegion
    {
    }

    public interface Point
    {
    }

    public interface ReactionStep
    {
    }

    public interface Rect : IChemDrawRect
    {
    }

    public interface SGComponent : IChemDrawSGComponent
    {
    }

    public interface SGProperty
    {
    }

    public interface Spline : IChemDrawSpline
    {
    }

    public interface StoichiometryGrid : IChemDrawStoichiometryGrid
    {
    }

    public interface Style
    {
    }

    public interface Symbol : IChemDrawSymbol
    {
    }

    public interface Symbols : IChemDrawSymbols
    {
    }

    public interface TLCLane : IChemDrawTLCLane
    {
    }

    public interface TLCLanes : IChemDrawTLCLanes
    {
    }

    public interface TLCPlate : IChemDrawTLCPlate
    {
    }

    public interface TLCPlates : IChemDrawTLCPlates
    {
    }

    public interface TLCSpot
    {
    }

    public interface TLCSpots : IChemDrawTLCSpots
    {
    }

    public interface Table : IChemDrawTable
    {
    }

    public interface Tables : IChemDrawTables
    {
    }

    /// <summary>
    /// The tools of IChemDrawCtl.SelectTool; their names and values are not known here
    /// </summary>
    public enum CDToolType
    {
    }

    /// <summary>
    /// The symbols of IChemDrawCtl.MakeSymbol; their names and values are not known here
    /// </summary>
    public enum CDSymbolType
    {
    }
}
