namespace Tanks_Classic.Particles
{
    /// <summary>
    /// Enumerado para declarar los tipos de partculas para sistemas de
    /// partculas bidimensionales
    /// </summary>
    public enum Particle2DType
    {
        /// <summary>
        /// La partcula se sita aleatoriamente en la cercana al punto inicial
        /// </summary>
        Gravity,
        
        /// <summary>
        /// Se mueve en una direccin determinada a partir de un punto dado.
        /// </summary>
        Atraction
    }

}
