using System;
namespace Tanks_Classic.Utils
{
    public static class GameConstants
    {
        /*
         * Math Constants 
         */
        /// <summary>
        /// Angles are in radians with y growing downward on screen, so UP is -π/2.
        /// </summary>
        public const float UP = (float) ((Math.PI / 2.0) * -1);
        public const float DOWN = (float) (Math.PI / 2.0);
        public const float LEFT = (float) Math.PI;
        public const float RIGHT = 0;

        /*
         * Scene Constants
         */
        /// <summary>
        /// These counts size arrays elsewhere, for example per-type item tallies of length
        /// ITEM_TYPES.
        /// </summary>
        public const int TRIAL_LEVEL_NUMBER = 10;
        public const int LEVEL_NUMBER = 50;
        public const int WORLD_NUMBER = 6;
        public const int PAC_LEVEL_NUMBER = 10;
        public const int PLAYER_TANKS = 14;
        public const int ITEM_TYPES = 4;
        public const int ENEMY_TANKS = 40;

        //number of point to fade
        public const int MAX_FADE_TIMEOUT = 2000;
        //size of tiles
        public const int TILE_SIZE = 48;
        //numbers of tiles that can be placed on the level
        /// <summary>
        /// A level is 10 × 48 = 480 px wide and 12 × 48 = 576 px tall.
        /// </summary>
        public const int LEVEL_ROWS = 12;
        public const int LEVEL_COLUMNS = 10;
        //level in the graphic plane
        /// <summary>
        /// Depth values follow SpriteBatch layerDepth, 0 front to 1 back: trees 0.0 cover effects
        /// 0.2, then tanks 0.5, routes 0.7 and the floor 1.0.
        /// </summary>
        public const float LAYER_TANK = 0.5f;
        public const float LAYER_FLOOR = 1.0f;
        public const float LAYER_TREE = 0.0f;
        public const float LAYER_FX = 0.2f;
        public const float LAYER_ROUTE = 0.7f;
        //projecttiles
        public const float PROJECTILE_VELOCITY = 0.01f;
        public const float PROJECTILE_TIMEOUT = 3.0f;
        public const int MAX_PROJECTILES = 4;

        /*
         * Screen constants
         */

        //These values are only valid for the classic skin
        /// <summary>
        /// The fire button spans 192 to 288 px across and 675 to 771 px down. In the pad layout it
        /// starts at x 365.
        /// </summary>
        public const float FIRE_BUTTON_TOP = 675.0f;
        public const float FIRE_BUTTON_LEFT = 192.0f;
        public const float FIRE_BUTTON_LEFT_VPAD = 365.0f;
        public const float FIRE_BUTTON_HEIGHT = 96.0f;
        public const float FIRE_BUTTON_WIDTH = 96.0f;

        //These values are for the virtual pad of classic skin
        /// <summary>
        /// The d-pad is a 135 px square at (10, 658).
        /// </summary>
        public const float DPAD_TOP = 658;
        public const float DPAD_LEFT = 10;
        public const float DPAD_MARGIN = 39;
        public const float DPAD_SIZE = 135;

        //posicion figura jugador
        public const float HUD_PLAYER_TOP = 710f;
        public const float HUD_PLAYER_LEFT = 72.0f;
        public const float HUD_PLAYER_HEIGHT = 32.0f;
        public const float HUD_PLAYER_WIDTH = 32.0f;
        //posicion vidas jugador
        public const float HUD_PLAYER_LIVES_LEFT = 114.0f;
        public const float HUD_PLAYER_LIVES_TOP = 710f;
        //posicion vidas jugador en verison pad (landscape)
        public const float HUD_PLAYER_LIVES_LEFT_VPAD = 190.0f;
        public const float HUD_PLAYER_LIVES_TOP_VPAD = 712f;
        //posicion tipo powerup player
        public const float HUD_POWERUP_LEFT = 30.0f;
        public const float HUD_POWERUP_TOP = 706.0f;
        //posicion numero hits
        public const float HUD_HITS_TOP = 726;
        public const float HUD_HITS_LEFT = 30;
        //posicion figura enemigo
        public const float HUD_ENEMY_TOP = 726f;
        public const float HUD_ENEMY_LEFT = 360.0f;
        public const float HUD_ENEMY_HEIGHT = 32.0f;
        public const float HUD_ENEMY_WIDTH = 32.0f;
        //posicion vidas  enemigo
        public const float HUD_ENEMY_LIVES_LEFT = 402.0f;
        public const float HUD_ENEMY_LIVES_TOP = 726;
    }
}
