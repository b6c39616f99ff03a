/*
 * Runs the computer side of a match. On a countdown it spawns enemy tanks, picking their
 * properties by game mode or, when Config.Mode is 4, by SurvivalLevel, and wraps each tank in a
 * DumbTank, CleverTank or Terminator behavior. Each Update ticks the living behaviors and removes
 * dead ones, leaving an explosion, a wreck decal in a fixed ring buffer and, for item carriers, an
 * item on the level. Three counters split live tanks into normal, bonus and terminator, and each
 * spawn and removal must adjust the same counter. The class also raises and resets the score
 * multiplier, which Draw shows as fading text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Audio;

namespace Tanks_Classic
{
    class AI : Player
    {

        /// <summary>
        /// Behaviors for every tank on the level, including bonus and terminator tanks. Update,
        /// Draw, collision checks and DestroyLivinTanks all walk this list.
        /// </summary>
        List<TankBehavior> activeTankList = new List<TankBehavior>();

        /// <summary>
        /// Counts the tanks still to spawn. It drops by one on each normal spawn attempt and on
        /// each MONO bonus spawn, while MaxTanksNumber keeps the starting value.
        /// </summary>
        public int TanksNumber;
        public int MaxTanksNumber;
        /// <summary>
        /// Only ActiveTanks is compared with MaxActiveTanks. Bonus and terminator tanks are tracked
        /// in their own counters and never take up a slot under that cap.
        /// </summary>
        public int ActiveTanks { get; private set; }
        public int ActiveBonusTanks { get; private set; }
        public int MaxActiveTanks;

        public int ActiveTerminators { get; private set; }

        /// <summary>
        /// Ring buffer of wreck positions in screen space, where decalIndex is the next slot to
        /// overwrite. After 30 wrecks the oldest one is replaced. A const may be used before its
        /// declaration, so the array has 30 slots.
        /// </summary>
        Vector2[] tankDecalList = new Vector2[maxDecals];
        const int maxDecals = 30;
        int decalIndex = 0;
        /// <summary>
        /// SurvivalLevel picks the case in GetSurvivalTankProperties. survivalMultiplierCount
        /// counts RiseMultiplier calls since the last multiplier step.
        /// </summary>
        public int SurvivalLevel = 0;
        public int SurvivalDestroyedTankCount = 0;
        public int survivalMultiplierCount = 0;
        private SpriteFont hudFont;
        /// <summary>
        /// Milliseconds the multiplier text stays visible. It is also the divisor that turns
        /// MultiplierTimeout into an alpha going from 1 down to 0.
        /// </summary>
        private const int TextFadeTimeout = 1000;

        SoundEffectInstance sonidoNacimiento;
        SoundEffectInstance sonidoMultiplierUp;
        SoundEffectInstance sonidoMultiplierDown;

        Human player;
        /// <summary>
        /// Milliseconds until the next spawn attempt. Update subtracts the elapsed time and sets a
        /// new value after every attempt.
        /// </summary>
        public float tankTimeout = 5000f;
        Texture2D itemTexture;
        Texture2D decalTexture;
        private Random random;
        int LevelTimeout;
        private Vector2 multiplierPos;
        /// <summary>
        /// Remaining display time of the multiplier text. It is counted down in Draw, not in
        /// Update.
        /// </summary>
        private int MultiplierTimeout;

        public AI(Microsoft.Xna.Framework.Game game) : base(game)
        {
        }

        public AI(Microsoft.Xna.Framework.Game game, SpriteBatch screenSpriteBatch, Level gameLevel, Texture2D itemTex, Tanks_Classic.GameMode mode)
            : base(game, screenSpriteBatch, gameLevel, mode)
        {
            // Starting at 1 makes the first survival spawn use case 1 of
            // GetSurvivalTankProperties.
            SurvivalLevel = 1;
            itemTexture = itemTex;

        }

        public override void Initialize()
        {
            hudFont = curGame.Content.Load<SpriteFont>("Fonts/HUDFont15");

            sonidoNacimiento = curGame.Content.Load<SoundEffect>("Sounds/nacimiento").CreateInstance();
            sonidoMultiplierUp = curGame.Content.Load<SoundEffect>("Sounds/MultiplierUp").CreateInstance(); 
            sonidoMultiplierDown = curGame.Content.Load<SoundEffect>("Sounds/MultiplierDown").CreateInstance();

            decalTexture = curGame.Content.Load<Texture2D>("Textures/Tank/decal");

            tankTimeout = 5000f;

            // When Config.Mode is 4, the wave size and cap are fixed at 8 and 4 instead of coming
            // from the level. In that mode GetSurvivalTankProperties also rewrites MaxActiveTanks
            // on every spawn.
            if (Tanks_Classic.Utils.Config.Mode != 4)
            {
                TanksNumber = level.getEnemyNumber();
                MaxActiveTanks = level.MaxEnemies;
                if (GameMode == GameMode.NIGHTMARE && MaxActiveTanks < 4){
                    MaxActiveTanks = 4;
                }
            }
            else
            {
                MaxActiveTanks = 4;
                TanksNumber = 8;
            }

            // NIGHTMARE uses this snapshot to recognise the first spawn, which is when TanksNumber
            // equals MaxTanksNumber - 1.
            MaxTanksNumber = TanksNumber;
            state = PlayerState.Playing;
            random = new Random();
            ActiveTanks = 0;
            ActiveBonusTanks = 0;
            ActiveTerminators = 0;
            base.Initialize();
        }

        public override void setEnemy(Player gameEnemy)
        {
            // The cast accepts only a Human or null; any other Player type throws
            // InvalidCastException. The stored Human is passed to every new behavior.
            player = (Human)gameEnemy;
            base.setEnemy(gameEnemy);
        }

        public override void Draw(GameTime gameTime)
        {
            // Wreck decals are shown only in NORMAL and NIGHTMARE and never when Config.Mode is 4.
            // They are drawn before the tanks so the tanks appear over them.
            if (GameMode == GameMode.NORMAL || GameMode == GameMode.NIGHTMARE)
            {
                if (Tanks_Classic.Utils.Config.Mode != 4)
                {
                    DrawDecals(gameTime);
                }
            }
            foreach (TankBehavior tank in activeTankList)
            {
                tank.Tank.Draw(gameTime);
            }

            if (MultiplierTimeout > 0)
            {
                // Because the countdown runs in Draw, it advances once per drawn frame.
                MultiplierTimeout -= gameTime.ElapsedGameTime.Milliseconds;
                // Keeps the text on screen: X is at most 400 and Y at least 150, since the text is
                // drawn up to 100 pixels above Y.
                if (multiplierPos.X > 400) multiplierPos.X = 400;
                if (multiplierPos.Y < 150) multiplierPos.Y = 150;

                // The Y offset is -100 + MultiplierTimeout/20 in integer division. At 1000 ms the
                // text sits 50 pixels above the stored point and rises to 100 pixels above as it
                // fades, while the alpha falls from 1 toward 0.
                DrawString(hudFont, "x" + Tanks_Classic.Utils.Config.Stats.Multiplier, new Vector2(multiplierPos.X, multiplierPos.Y - 100 + (MultiplierTimeout / 20)), Color.Yellow, ((float)MultiplierTimeout / TextFadeTimeout));
            }

            base.Draw(gameTime);
        }

        public override void Update(GameTime gameTime)
        {
            // Spawning runs only while the enemy is Playing. The dead-tank cleanup below runs on
            // every Update.
            if (enemy.state == PlayerState.Playing)
            {
                tankTimeout -= gameTime.ElapsedGameTime.Milliseconds;

                // When the timer expires, one spawn is attempted if there is room under the cap
                // and tanks remain, and then the timer is reset whether or not a tank appeared.
                if (tankTimeout < 0)
                {
                    if (ActiveTanks < MaxActiveTanks && TanksNumber > 0)
                    {
                        // A bonus tank is chosen when none is alive and random.Next(0, 100)
                        // returns 81 to 99, which is 19 of the 100 outcomes. Outside MONO, a bonus
                        // tank neither uses up TanksNumber nor counts in ActiveTanks.
                        if (ActiveBonusTanks == 0 && random.Next(0, 100) > 80)
                        {
                            // The start point is nullable; when there is none, nothing spawns this
                            // round.
                            var point = level.GetRandomIAStartPoint();
                            if (point != null)
                            {
                                TankProperties properties;
                                switch (GameMode)
                                {
                                    case GameMode.MODE1991:
                                        properties = TankProperties.getProperties(16);
                                        properties.Color = Color.White;
                                        properties.TankTexture += "_1991_b";
                                        properties.ProjectileTexture = "Textures/Tank/bullet1991";
                                        break;
                                    case GameMode.MODE1985:
                                        properties = TankProperties.getProperties(16);
                                        break;
                                    case GameMode.PACMAN:
                                        properties = TankProperties.getProperties(15);
                                        break;
                                    case GameMode.MONO:
                                        properties = TankProperties.getProperties(26);   
                                        properties.HasItem = true;
                                        // In MONO, a bonus tank also uses up one tank from the
                                        // wave.
                                        TanksNumber--;
                                        break;
                                    default:
                                        properties = TankProperties.getProperties(0); //Bonus
                                        break;
                                }

                                properties.Mode = GameMode;
                                Tank tank = new Tank(curGame, spriteBatch, properties.TankTexture,
                                    point.Value, SpriteEffects.None, true, level, this, enemy, properties);

                                tank.Initialize();

                                // Bonus tanks always get DumbTank, whatever IA_Behavior their
                                // properties hold.
                                TankBehavior ai = new DumbTank(curGame, tank, player, level);
                                ai.FireEnabled = FireEnabled; 
                                level.AttachTank(tank);
                                // This flag makes the removal code decrement ActiveBonusTanks for
                                // this tank.
                                tank.Properties.Bonus = true;
                                activeTankList.Add(ai);
                                ActiveBonusTanks++;
                            }

                        }
                        else
                        {
                            // Decrementing first means getEnemyID reads the new remaining count:
                            // with 20 tanks, the first spawn reads index 19.
                            TanksNumber--;
                            var point = level.GetRandomIAStartPoint();
                            if (point != null)
                            {
                                TankProperties properties;

                                if (Tanks_Classic.Utils.Config.Mode != 4)
                                {
                                    int id = level.getEnemyID(TanksNumber);
                                    switch (GameMode)
                                    {
                                        case GameMode.MODE1985:
                                            // Ids below 4 map to 16 to 19 and the others add 13,
                                            // so id 2 gives 18 and id 4 gives 17.
                                            if (id < 4)
                                                properties = TankProperties.getProperties(id + 16);
                                            else
                                                properties = TankProperties.getProperties(id + 13);//Nasty
                                            break;
                                        case GameMode.MODE1991:
                                            if (id < 4)
                                                properties = TankProperties.getProperties(id + 16);
                                            else
                                                properties = TankProperties.getProperties(id + 13);//Nasty
                                            properties.Color = Color.White;
                                            properties.TankTexture += "_1991";
                                            properties.ProjectileTexture = "Textures/Tank/bullet1991";
                                            break;
                                        case GameMode.NIGHTMARE:
                                            // The first tank of a NIGHTMARE wave gets properties
                                            // 7. Later ids below 4 are shifted up by 3, so id 1
                                            // gives 4.
                                            if (TanksNumber == MaxTanksNumber - 1)
                                            {
                                                properties = TankProperties.getProperties(7);
                                            }
                                            else
                                            {
                                                if (id < 4)
                                                {
                                                    properties = TankProperties.getProperties(id + 3);
                                                }
                                                else
                                                {
                                                    properties = TankProperties.getProperties(id);//Hard
                                                }
                                            }                                            
                                            break;
                                        case GameMode.MONO:
                                            properties = TankProperties.getProperties(26);
                                            break;
                                        default:
                                            properties = TankProperties.getProperties(id); //Normal
                                            break;
                                    }
                                }
                                else
                                {
                                    // The survival table picks the properties here, and this call
                                    // also sets MaxActiveTanks for the current SurvivalLevel.
                                    properties = GetSurvivalTankProperties();
                                }
                                properties.Mode = GameMode;
                                properties.Bonus = false;

                                Tank tank = new Tank(curGame, spriteBatch, properties.TankTexture,
                                        point.Value, SpriteEffects.None, true, level, this, enemy, properties);

                                tank.Initialize();

                                TankBehavior ai;
                                // IA_Behavior 1 selects CleverTank, 2 selects Terminator, and any
                                // other value selects DumbTank.
                                switch (properties.IA_Behavior)
                                {
                                    case 1:
                                        ai = new CleverTank(curGame, tank, player, level);
                                        break;
                                    case 2:
                                        ai = new Terminator(curGame, tank, player, level);
                                        break;
                                    default:
                                        ai = new DumbTank(curGame, tank, player, level);
                                        break;
                                }

                                // Terminators are counted separately so they never fill a slot
                                // under MaxActiveTanks. The removal code checks IsTerminator first
                                // so that it decrements this same counter.
                                if (ai.Tank.Properties.IsTerminator)
                                {
                                    ActiveTerminators++;
                                }
                                else
                                {
                                    ActiveTanks++;
                                }
                                ai.FireEnabled = FireEnabled;
                                level.AttachTank(tank);
                                activeTankList.Add(ai);
                            }
                        }
                        // The sound plays on every attempt made under the cap, even when no start
                        // point was found.
                        MotorSonido.Instance.PlaySound(sonidoNacimiento);

                    }

                    // The upper bound of random.Next is excluded, so NORMAL waits 3000 to 6999 ms.
                    // PACMAN uses a fixed 500 ms and mode 4 uses 1500 ms.
                    if (Tanks_Classic.Utils.Config.Mode != 4)
                    {
                        switch (GameMode)
                        {
                            case GameMode.NORMAL:
                            default:
                                tankTimeout = random.Next(3000, 7000); //Normal
                                break;
                            case GameMode.MODE1991:
                                tankTimeout = random.Next(2000, 5000);
                                break;
                            case GameMode.MODE1985:
                                tankTimeout = random.Next(2000, 5000);
                                break;
                            case GameMode.MONO:
                                tankTimeout = random.Next(2000, 4000);
                                break;
                            case GameMode.NIGHTMARE:
                                tankTimeout = random.Next(2000, 3000); //Hard
                                break;
                            case GameMode.PACMAN:
                                tankTimeout = 500;
                                break;
                        }
                    }
                    else
                    {
                        tankTimeout = 1500;
                    }

                }
            }


            // Dead behaviors are collected here and removed after the loop, because removing items
            // from activeTankList inside its own foreach would throw InvalidOperationException.
            List<TankBehavior> deadTankList = new List<TankBehavior>();
            foreach (TankBehavior ai in activeTankList)
            {
                if (ai.Tank.CurrentState == TankState.Dead)
                {
                    deadTankList.Add(ai);
                    // An item carrier drops its item at the tank's logic position.
                    if (ai.Tank.Properties.HasItem)
                    {
                        Item item = new Item(curGame, spriteBatch, level, itemTexture);
                        item.Position = ai.Tank.LogicPosition;
                        level.AttachItem(item);
                    }
                }
                else
                {
                    // Only living tanks have their behavior updated.
                    ai.Update(gameTime);
                }
            }

            if (deadTankList.Count != 0)
            {
                foreach (TankBehavior tankB in deadTankList)
                {
                    CreateExplosion(Tanks_Classic.Utils.Functions.Logic2Screen(tankB.Tank.RealPosition));
                    // The wreck is stored at RealPosition shifted by -0.5 on both axes, converted
                    // to screen coordinates.
                    tankDecalList[decalIndex] = Tanks_Classic.Utils.Functions.Logic2Screen(new Vector2(tankB.Tank.RealPosition.X - 0.5f, tankB.Tank.RealPosition.Y - 0.5f));
                    decalIndex++;
                    // Wraps back to slot 0 so the buffer is reused.
                    if (decalIndex >= maxDecals)
                    {
                        decalIndex = 0;
                    }
                    activeTankList.Remove(tankB);
                    level.DetachTank(tankB.Tank);
                    // The checks run in the same order as the counting at spawn time: IsTerminator
                    // first, then Bonus, and otherwise the normal counter.
                    if (tankB.Tank.Properties.IsTerminator)
                    {
                        ActiveTerminators--;
                    }
                    else if (tankB.Tank.Properties.Bonus)
                    {
                        ActiveBonusTanks--;
                    }
                    else
                    {
                        ActiveTanks--;
                    }
                }
                // Shrinks the list's capacity after removals.
                activeTankList.TrimExcess();
            }
            base.Update(gameTime);
        }

        public override void CheckTankCollisions(Projectile projectile)
        {
            foreach (TankBehavior tank in activeTankList)
            {
                // A projectile that lies inside several overlapping boxes hits every one of those
                // tanks.
                if (CheckTankBounds(tank.Tank, projectile.Position))
                {
                    tank.Tank.Hit(projectile);
                }
            }
        }

        public override void DestroyLivinTanks()
        {
            // Entries stay in the list here; Update removes a tank only once its state is Dead.
            foreach (var tank in activeTankList)
            {
                tank.Tank.Destroy();
            }
            base.DestroyLivinTanks();
        }

        public Tank GetEnemyTank()
        {
            // Needs at least one active tank, because indexing an empty list throws
            // ArgumentOutOfRangeException.
            return activeTankList[0].Tank;
        }

        /// <summary>
        /// Tests a strict 1x1 box around RealPosition: a tank at (5,5) is hit by (5.4,4.6) but not
        /// by (5.5,5).
        /// </summary>
        bool CheckTankBounds(Tank Tank, Vector2 vector)
        {
            if (vector.X > Tank.RealPosition.X - .5 && vector.X < Tank.RealPosition.X + .5)
                if (vector.Y > Tank.RealPosition.Y - .5 && vector.Y < Tank.RealPosition.Y + .5)
                    return true;
            return false;
        }

        void DrawDecals(GameTime gameTime)
        {
            // Unused slots still hold the zero vector and are skipped until a wreck fills them.
            foreach (var decalV in tankDecalList)
            {
                if (decalV != Vector2.Zero)
                    spriteBatch.Draw(decalTexture, decalV, Color.White * .8f);
            }
        }

        /// <summary>
        /// Returns the properties for the next survival spawn and also sets MaxActiveTanks for that
        /// level, so the cap checked at the next spawn follows the level. Levels 5, 10 and 15 allow
        /// up to 15 exploding properties-0 tanks that carry no item. A level outside 1 to 20 falls
        /// through to the end, giving a cap of 3 and properties 1.
        /// </summary>
        TankProperties GetSurvivalTankProperties()
        {
            switch (SurvivalLevel)
            {
                case 1:
                    {
                        MaxActiveTanks = 3;
                        return TankProperties.getProperties(1);
                    }
                case 2:
                    {
                        MaxActiveTanks = 3;
                        return TankProperties.getProperties(2);
                    }
                case 3:
                    {
                        MaxActiveTanks = 3;
                        return TankProperties.getProperties(3);
                    }
                case 4:
                    {
                        MaxActiveTanks = 4;
                        int[] numbers = new int[] { 1, 2, 3 };
                        // random.Next(0, Count) gives an even pick of index, so with three entries
                        // it returns 0, 1 or 2.
                        int id = numbers[random.Next(0, numbers.Count())];
                        return TankProperties.getProperties(id);
                    }
                case 5:
                    {
                        MaxActiveTanks = 15;
                        var TP = TankProperties.getProperties(0);
                        TP.Exploding = true;
                        TP.HasItem = false;                        
                        return TP;
                    }
                case 6:
                    {
                        MaxActiveTanks = 4;
                        int[] numbers = new int[] { 17, 18, 20, 21 };
                        int id = numbers[random.Next(0, numbers.Count())];
                        return TankProperties.getProperties(id);
                    }
                case 7:
                    {
                        MaxActiveTanks = 4;
                        int[] numbers = new int[] { 19, 22 };
                        int id = numbers[random.Next(0, numbers.Count())];
                        return TankProperties.getProperties(id);
                    }
                case 8:
                    {
                        MaxActiveTanks = 7;
                        return TankProperties.getProperties(13);
                    }
                case 9:
                    {
                        MaxActiveTanks = 4;
                        return TankProperties.getProperties(26);
                    }
                case 10:
                    {
                        MaxActiveTanks = 15;
                        var TP = TankProperties.getProperties(0);
                        TP.Exploding = true;
                        TP.HasItem = false;
                        return TP;
                    }
                case 11:
                    {
                        MaxActiveTanks = 4;
                        return TankProperties.getProperties(4);
                    }
                case 12:
                    {
                        MaxActiveTanks = 5;
                        int[] numbers = new int[] { 1, 2, 3, 4, 5, 6 };
                        int id = numbers[random.Next(0, numbers.Count())];
                        return TankProperties.getProperties(id);
                    }
                case 13:
                    {
                        MaxActiveTanks = 4;
                        int[] numbers = new int[] { 4, 5, 6 };
                        int id;
                        // While no terminator-counted tank is alive, id 7 is returned, so it is
                        // the first pick on this level.
                        if (ActiveTerminators < 1)
                        {
                            id = 7;
                        }
                        else
                        {
                            id = numbers[random.Next(0, numbers.Count())];
                        }
                        return TankProperties.getProperties(id);
                    }
                case 14:
                    {
                        MaxActiveTanks = 4;
                        int id;
                        if (ActiveTerminators < 1)
                        {
                            id = 7;
                        }
                        else
                        {
                            id = 27;
                        }
                        return TankProperties.getProperties(id);
                    }
                case 15:
                    {
                        MaxActiveTanks = 15;
                        var TP = TankProperties.getProperties(0);
                        TP.Exploding = true;
                        TP.HasItem = false;
                        return TP;
                    }
                case 16:
                    {
                        MaxActiveTanks = 5;
                        int[] numbers = new int[] { 1, 2, 3, 4, 5, 6 };
                        TankProperties TP;
                        // Picks in two stages: id 7 while no terminator is alive, id 8 while one
                        // is alive, and after that random ids tinted SlateBlue and worth 100 more
                        // BaseScore.
                        if (ActiveTerminators < 1)
                        {
                            TP = TankProperties.getProperties(7);
                        }
                        else if (ActiveTerminators < 2)
                        {
                            TP = TankProperties.getProperties(8);
                        }
                        else
                        {
                            int id = numbers[random.Next(0, numbers.Count())];
                            TP = TankProperties.getProperties(id);
                            TP.Color = Color.SlateBlue;
                            TP.BaseScore += 100;
                        }
                       
                        return TP;
                    }
                case 17:
                    {

                        MaxActiveTanks = 6;
                        int[] numbers = new int[] { 17, 18,19, 20, 21, 22};
                        TankProperties TP;
                        if (ActiveTerminators < 1)
                        {
                            TP = TankProperties.getProperties(7);
                        }
                        else if (ActiveTerminators < 2)
                        {
                            TP = TankProperties.getProperties(8);
                        }
                        else
                        {
                            int id = numbers[random.Next(0, numbers.Count())];
                            TP = TankProperties.getProperties(id);
                            TP.Color = Color.Tomato;
                            TP.BaseScore += 100;
                        }

                        return TP;
                    }
                case 18:
                    {
                        MaxActiveTanks = 6;
                        int[] numbers = new int[] { 1, 2, 3, 4, 5, 6, 27 };
                        TankProperties TP;
                        if (ActiveTerminators < 1)
                        {
                            TP = TankProperties.getProperties(7);
                        }
                        else if (ActiveTerminators < 2)
                        {
                            TP = TankProperties.getProperties(8);
                        }
                        else
                        {
                            int id = numbers[random.Next(0, numbers.Count())];
                            TP = TankProperties.getProperties(id);
                            // Id 27 keeps its own color and score; only the other picks are tinted
                            // and given 100 extra.
                            if (TP.TankID != 27){
                                TP.Color = Color.Purple;
                                TP.BaseScore += 100;
                            }
                        }

                        return TP;
                    }
                case 19:
                    {
                        MaxActiveTanks = 6;
                        int[] numbers = new int[] { 4, 5, 6,27 };
                        TankProperties TP;
                        if (ActiveTerminators < 1)
                        {
                            TP = TankProperties.getProperties(7);
                        }
                        else if (ActiveTerminators < 2)
                        {
                            TP = TankProperties.getProperties(8);
                        }
                        else
                        {
                            int id = numbers[random.Next(0, numbers.Count())];
                            TP = TankProperties.getProperties(id);
                            if (TP.TankID != 27){
                                TP.Color = Color.Sienna;
                                TP.BaseScore += 100;
                            }
                        }

                        return TP;
                    }
                case 20:
                    {
                        MaxActiveTanks = 6;                        
                        TankProperties TP;
                        if (ActiveTerminators < 1)
                        {
                            TP = TankProperties.getProperties(7);
                        }
                        else if (ActiveTerminators < 2)
                        {
                            TP = TankProperties.getProperties(8);
                        }
                        else
                        {
                            // Once two terminators are alive, level 20 spawns only id 14.
                            TP = TankProperties.getProperties(14);
                        }

                        return TP;
                    }

            }
            MaxActiveTanks = 3;
            return TankProperties.getProperties(1);
        }

        private void DrawString(SpriteFont font, string text, Vector2 position, Color color, float transparency)
        {
            // Draws a black shadow 3 pixels right and down first, then the colored text on top,
            // both scaled by transparency.
            spriteBatch.DrawString(font, text, new Vector2(position.X + 3, position.Y + 3), Color.Black * transparency);
            spriteBatch.DrawString(font, text, position, color * transparency);
        }

        public void RiseMultiplier(Vector2 position)
        {
            survivalMultiplierCount++;
            // Every third call raises Multiplier by one, up to 20. Calls 1 and 2 only count, and
            // call 3 raises 1 to 2 and resets the count. At 20 the count keeps growing with no
            // effect.
            if (survivalMultiplierCount >= 3 && Tanks_Classic.Utils.Config.Stats.Multiplier < 20)
            {
                MotorSonido.Instance.PlaySound(sonidoMultiplierUp);
                // The stored position and the restarted timer drive the rising text drawn in Draw.
                multiplierPos = position;
                MultiplierTimeout = TextFadeTimeout;
                Tanks_Classic.Utils.Config.Stats.Multiplier++;
                survivalMultiplierCount = 0;
            }
        }

        public void ResetMultiplier()
        {
            // The sound plays and the count clears even when the multiplier is already 1.
            MotorSonido.Instance.PlaySound(sonidoMultiplierDown);
            survivalMultiplierCount = 0;
            Tanks_Classic.Utils.Config.Stats.Multiplier = 1;
        }

    }

}
