using System.Collections.Generic;

namespace Tanks_Classic.PathFinding
{
    /// <summary>
    /// Interface que define las funciones necesarias para el sistema de grafos del escenario.
    /// Es usada para determinar las rutas de los planificadores (pathfinders).
    /// </summary>
    internal interface PathFindingFunctions
    {
        /// <summary>
        /// Estimacion de la distancia al objetivo, basada en coordenadas int.
        /// </summary>
        /// <param name="idOrigin">Identificador del nodo potencial</param>
        /// <param name="idDestiny">Identificador del nodo destino</param>
        /// <returns></returns>
        int Heuristic(int idOrigin, int idDestiny);

        /// <summary>
        /// Distancia entre dos nodos.
        /// </summary>
        /// <param name="idOrigin">Identificador del nodo origen</param>
        /// <param name="idDestiny">Identificador del nodo destino</param>
        /// <returns></returns>
        int Distance(int idOrigin, int idDestiny);

        /// <summary>
        /// Nodos vecinos cercanos al nodo dado.
        /// </summary>
        /// <param name="idNode">Identificador del nodo padre</param>
        /// <returns></returns>
        IEnumerable<int> GetNeighbours(int idNode);
    }
}
