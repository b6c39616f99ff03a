/*
 * Event data carrying one PlayerIndex value, set by the constructor and read-only afterwards.
 */
using System;
using Microsoft.Xna.Framework;
namespace GameStateManagement
{
	class PlayerIndexEventArgs : EventArgs
	{
		private PlayerIndex playerIndex;
		public PlayerIndexEventArgs( PlayerIndex playerIndex )
		{
			this.playerIndex = playerIndex;
		}
		public PlayerIndex PlayerIndex
		{
			get { return playerIndex; }
		}
	}
}
