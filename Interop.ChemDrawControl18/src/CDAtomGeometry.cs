/*
 * Numbers atom geometries consecutively from 0 (unknown) to 16.
 */
namespace ChemDrawControl18
{
    
    
    /// <summary>
    /// Wrapper Enumeration for CDAtomGeometry 
    /// </summary>
    public enum CDAtomGeometry
    {
        kCDAtomGeometryUnknown = 0,
        kCDAtomGeometry1Ligand = 1,
        kCDAtomGeometryLinear = 2,
        kCDAtomGeometryBent = 3,
        kCDAtomGeometryTrigonalPlanar = 4,
        kCDAtomGeometryTrigonalPyramidal = 5,
        kCDAtomGeometrySquarePlanar = 6,
        kCDAtomGeometryTetrahedral = 7,
        kCDAtomGeometryTrigonalBipyramidal = 8,
        kCDAtomGeometrySquarePyramidal = 9,
        /// <summary>
        /// Codes 10, 12 and 13 to 16 name only a ligand count rather than a shape; for example, 7
        /// ligands is 13 and 10 ligands is 16.
        /// </summary>
        kCDAtomGeometry5Ligand = 10,
        kCDAtomGeometryOctahedral = 11,
        kCDAtomGeometry6Ligand = 12,
        kCDAtomGeometry7Ligand = 13,
        kCDAtomGeometry8Ligand = 14,
        kCDAtomGeometry9Ligand = 15,
        kCDAtomGeometry10Ligand = 16,
    }
}
