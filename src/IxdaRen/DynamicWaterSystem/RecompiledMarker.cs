/*
 * Declares an empty class with no members, fields or behavior.
 */
namespace IxdaRen.DynamicWaterSystem {
    public class RecompiledMarker {
    }
}
