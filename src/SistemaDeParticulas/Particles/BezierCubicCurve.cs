/*
 * Declares a curve class holding only an empty parameterless constructor.
 */
namespace SistemaDeParticulas.Particles
{
    class BezierCubicCurve
    {
        public BezierCubicCurve()
        {

        }
    }
}
