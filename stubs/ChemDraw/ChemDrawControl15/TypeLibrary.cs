// Stands in for part of the ChemDraw control's type library (the vendor's outside code, not available here),
// so that the chemistry integration (005) compiles and runs. These are the type-library types that the interop
// part Interop.ChemDrawControl15 names but does not hold, and that no other part holds either. Their members are not known
// here, so they are left empty: a coclass interface (named like the object, e.g. Point) has the namespace's
// interface of that object as its base where there is one, and an IChemDraw* interface has the base that its
// coclass in the part implements beside it.
namespace ChemDrawControl15
{
    using System.Collections;

    public interface IChemDrawMassFragment : IChemDrawObject
    {
    }

    public interface IChemDrawReactionStep : IChemDrawObject
    {
    }

    public interface IChemDrawSGProperty : IChemDrawObject
    {
    }

    public interface IChemOfficeMenu
    {
    }

    public interface Caption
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

    public interface ObjectTags : IChemDrawObjectTags
    {
    }

    public interface Point
    {
    }

    public interface ReactionStep : IChemDrawReactionStep
    {
    }

    public interface ReactionSteps : IChemDrawReactionSteps
    {
    }

    public interface Rect : IChemDrawRect
    {
    }

    public interface SGComponent : IChemDrawSGComponent
    {
    }

    public interface SGComponents : IChemDrawSGComponents
    {
    }

    public interface SGProperties : IChemDrawSGProperties
    {
    }

    public interface SGProperty : IChemDrawSGProperty
    {
    }

    public interface Settings : IChemDrawSettings
    {
    }

    public interface Spline : IChemDrawSpline
    {
    }

    public interface Splines : IChemDrawSplines
    {
    }

    public interface StoichiometryGrid : IChemDrawStoichiometryGrid
    {
    }

    public interface StoichiometryGrids : IChemDrawStoichiometryGrids
    {
    }

    public interface Style
    {
    }

    public interface Styles : IChemDrawTextStyles
    {
    }

    public interface Symbol : IChemDrawSymbol
    {
    }

    public interface TLCLane : IChemDrawTLCLane
    {
    }

    public interface TLCPlate : IChemDrawTLCPlate
    {
    }

    public interface TLCSpot
    {
    }

    public interface Table : IChemDrawTable
    {
    }
}
