namespace Tanks_Classic.Utils
{
    /// <summary>
    /// Enumerado para determinar los estilos de controles del juego.
    /// </summary>
    public enum ControlScheme
    {
        /// <summary>
        /// Control tctil/con teclado. Caractersticas:
        /// 
        /// * Usa gestos tctiles para desplazar el tanque
        /// * Usa el teclado (cursores) para desplazar el tanque
        /// * Presenta un botn arriba a la derecha del escenario para 
        /// pausar o salir del juego
        /// </summary>
        MIXED,

        /// <summary>
        /// Control de botones virtuales y tctil o teclado (wasd).
        /// </summary>
        VIRTUAL_PAD,
    }
}
