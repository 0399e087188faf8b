// Stands in for part of the ChemDraw control's type library (the vendor's outside code, not available here),
// so that the chemistry integration (005) compiles and runs. These are the type-library types that the interop
// part Interop.ChemDrawControl12 names but does not hold, and that no other part holds either. Their members are not known
// here, so they are left empty: a coclass interface (named like the object, e.g. Point) has the namespace's
// interface of that object as its base where there is one, and an IChemDraw* interface has the base that its
// coclass in the part implements beside it.
namespace ChemDrawControl12
{
    using System.Collections;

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
}
