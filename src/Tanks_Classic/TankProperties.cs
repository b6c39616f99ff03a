/*
 * Holds the tuning values for each tank, such as speed, turn rate, hit count, shield, textures,
 * projectile count, behaviour code and score, and builds them from two static lookup tables.
 * getProperties maps an enemy type number to a preset and getPlayerProperties maps a player choice
 * to one. Both start from the parameterless constructor's defaults, overwrite the fields their
 * case lists, then copy MaxHits into Hits. Speeds come from the two constant ladders declared at
 * the top. The second constructor builds an object directly from given values instead of from a
 * table.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Tanks_Classic
{
    /// <summary>
    /// A mutable set of public fields with no validation. Callers read and change the fields
    /// directly, and values off the ladders or negative counts are kept as given.
    /// </summary>
    class TankProperties
    {
        //velocidades de avance
        /// <summary>
        /// Ground speed ladder, strictly increasing from VV_SLOW_G to VV_FAST_G. The top step is 8
        /// times the bottom (0.004 / 0.0005) and MEDIUM_G is 1.5 times SLOW_G. Keep the order if
        /// you retune, because the names state rank.
        /// </summary>
        public const float VV_SLOW_G = 0.0005f;
        public const float  V_SLOW_G = 0.0007f;
        public const float    SLOW_G = 0.001f;
        public const float  MEDIUM_G = 0.0015f;
        public const float    FAST_G = 0.002f;
        public const float  V_FAST_G = 0.0025f;
        public const float VV_FAST_G = 0.004f;


        //velocidades de rotación
        /// <summary>
        /// Rotation ladder, also strictly increasing, where VV_FAST_R is 20 times VV_SLOW_R (0.020
        /// / 0.001). Each type picks its ground and rotation rates independently, so type 16 pairs
        /// the slowest ground speed with the fastest turn.
        /// </summary>
        public const float VV_SLOW_R = 0.001f;
        public const float   V_SLOW_R = 0.003f;
        public const float     SLOW_R = 0.005f;
        public const float   MEDIUM_R = 0.008f;
        public const float     FAST_R = 0.010f;
        public const float   V_FAST_R = 0.013f;
        public const float  VV_FAST_R = 0.020f;


        /// <summary>
        /// Every case in both factory tables overwrites both speeds from the _G and _R ladders, so
        /// the constructor defaults of V_FAST_G and MEDIUM_R never survive a factory call. The
        /// second constructor accepts any float.
        /// </summary>
        public float   GroundSpeed;
        public float   RotationSpeed;

        /// <summary>
        /// Hits is the current count and MaxHits its starting ceiling. The parameterless
        /// constructor sets both to 3, the second constructor sets both from one argument, and both
        /// factories end by copying MaxHits into Hits, so a new object always starts with Hits
        /// equal to MaxHits.
        /// </summary>
        public int     Hits;
        public int     MaxHits;
        /// <summary>
        /// The parameterless constructor turns the shield on with a timeout of 5000. Every case in
        /// both factory tables sets HasShield false and ShieldTimeout 0, so only objects built
        /// directly through a constructor carry a shield.
        /// </summary>
        public bool    HasShield;
        public int     ShieldTimeout;

        /// <summary>
        /// In the enemy table this is true only for types 0, 15, 16 and 25. The player table never
        /// turns it on.
        /// </summary>
        public bool    HasItem;

        public Color   Color;
        /// <summary>
        /// Set true for enemy types 7 and 8 and for player choice 13, and each of those cases also
        /// sets MaxProjectiles to 0. In the enemy table they are also the only types with
        /// IA_Behavior 2 and a MaxHits of 200000.
        /// </summary>
        public bool    IsTerminator;
        /// <summary>
        /// The constructor default is 1. Enemy presets range from 0 to 4 and player presets from 0
        /// to 6, and 0 appears on the terminator entries and on enemy type 0.
        /// </summary>
        public int     MaxProjectiles;
        /// <summary>
        /// A content path that stays Tank_01 unless a case names another. Several types share a
        /// texture and differ in other fields: Tank_R1 serves enemy types 16, 17 and 20, and
        /// Tank_E13 serves both enemy terminators, which differ in Color and speed.
        /// </summary>
        public String  TankTexture;
        /// <summary>
        /// A behaviour code. The enemy table uses 0, 1 and 2, with 2 only on the terminators. The
        /// player table never sets it, so every player preset keeps 0 from the constructor.
        /// </summary>
        public int     IA_Behavior;
        /// <summary>
        /// False only for the ghost enemy types 12 to 15; every other factory preset keeps true
        /// from the constructor.
        /// </summary>
        public bool    AllowRotation;
        /// <summary>
        /// True for enemy types 12 to 15 and player choice 9, the same entries that switch
        /// ProjectileTexture to coco.
        /// </summary>
        public bool    SlowAnimation;
        /// <summary>
        /// Defaults to the bullet path. Besides the coco entries, enemy type 26 and player choice 8
        /// use bulletMono.
        /// </summary>
        public String  ProjectileTexture;
        /// <summary>
        /// Both factories store the requested number here before the switch, so an ID that falls to
        /// default keeps its own value. For example, getProperties(1) returns TankID 1 with the
        /// default preset. The second constructor leaves it at 0.
        /// </summary>
        public int TankID;
        /// <summary>
        /// Both constructors set NORMAL and neither factory changes it.
        /// </summary>
        public GameMode Mode;
        /// <summary>
        /// Only the enemy table varies this, from 50 up to 5000 for the terminators. Player presets
        /// keep the constructor's 50.
        /// </summary>
        public int BaseScore;
        /// <summary>
        /// Set only by enemy types 0, 15, 16 and 25, which score 500, 150, 500 and 150. Every other
        /// path leaves it false.
        /// </summary>
        public bool Bonus;
        /// <summary>
        /// Both constructors start this at false and no factory sets it, so any change comes from
        /// code outside this class.
        /// </summary>
        public Boolean Exploding;
        /// <summary>
        /// Sets every field. Both factories call this first and then overwrite values per case, so
        /// any field a case omits keeps the value set here, for example ProjectileTexture bullet or
        /// AllowRotation true.
        /// </summary>
        public TankProperties()
        {
            GroundSpeed = V_FAST_G;
            RotationSpeed = MEDIUM_R;

            // Matches MaxHits 3 below. The factories later replace MaxHits and resync Hits at
            // their end.
            Hits = 3;
            HasShield = true;
            ShieldTimeout = 5000;
            HasItem = false;

            MaxHits = 3;
            Color = Color.White;
            IsTerminator = false;
            MaxProjectiles = 1;
            TankTexture = "Textures/Tank/Tank_01";
            ProjectileTexture = "Textures/Tank/bullet";
            IA_Behavior = 0;
            AllowRotation = true;
            SlowAnimation = false;
            TankID = 0;
            Mode = GameMode.NORMAL;

            BaseScore = 50;
            Bonus = false;
            Exploding = false;
        }
        /// <summary>
        /// Builds a tank from explicit stats. Fields not assigned here keep their type defaults:
        /// HasItem and IsTerminator stay false, and MaxProjectiles, IA_Behavior and TankID stay 0.
        /// The parameterless constructor, by contrast, sets MaxProjectiles to 1.
        /// </summary>
        public TankProperties(float groundSpeed, float rotationSpeed, int hits, bool hasShield,
            int shieldTimeout, Color color)
        {
            GroundSpeed = groundSpeed;
            RotationSpeed = rotationSpeed;

            Hits = hits;
            // Hits and MaxHits share the argument, so the object starts full, as the factories'
            // final sync also ensures.
            MaxHits = hits;
            HasShield = hasShield;
            ShieldTimeout = shieldTimeout;

            Color = color;
            AllowRotation = true;

            SlowAnimation = false;
            TankTexture = "Textures/Tank/Tank_01";
            ProjectileTexture = "Textures/Tank/bullet";
            Mode = GameMode.NORMAL;
            BaseScore = 50;
            Bonus = false;
            Exploding = false;
        }

        /// <summary>
        /// Maps an enemy type number to a preset. Listed types are 0, 2 to 8 and 12 to 27; any
        /// other int takes the default branch, including 1, 9 to 11, negatives and values above 27.
        /// Each call returns a new object, so callers can change its fields without touching other
        /// tanks.
        /// </summary>
        public static TankProperties getProperties(int tankType)
        {
            // Because the object starts from the parameterless constructor, a case only has to
            // list the fields that differ from those defaults.
            TankProperties tmpProperties = new TankProperties();
            tmpProperties.TankID = tankType;
            switch (tankType)
            {
                // Type 0 is the only non-terminator enemy with MaxProjectiles 0. It shares the 500
                // score and the item and bonus flags with type 16.
                case 0:
                    tmpProperties.GroundSpeed = SLOW_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = V_SLOW_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = true;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.White;
                    tmpProperties.TankTexture = "Textures/Tank/Truck_01";
                    tmpProperties.MaxProjectiles = 0;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 500;
                    tmpProperties.Bonus = true;
                    break;
                // C# matches switch cases by value, not by position, so this default, though
                // written before case 2, only handles numbers that have no case of their own. For
                // example, type 1 or 30 gets MEDIUM_G, SLOW_R, one hit, one projectile, Brown,
                // Tank_E1 and score 50. Adding a case for one of those numbers takes that number
                // out of here.
                default:
                    tmpProperties.GroundSpeed = MEDIUM_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = SLOW_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Brown;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E1";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 50;
                    break;
                // Types 2 and 5 are the slow, sturdy presets: both use SLOW_G and three
                // projectiles, with 4 and 5 hits.
                case 2:
                    tmpProperties.GroundSpeed = SLOW_G;         
                    tmpProperties.RotationSpeed = SLOW_R;      
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 4;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.DarkRed;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E4";
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 100;

                    break;
                // Types 3 and 6 share FAST_G, FAST_R, one hit and three projectiles. They differ
                // in Color, texture, behaviour code and score (100 against 200).
                case 3:
                    tmpProperties.GroundSpeed = FAST_G;         
                    tmpProperties.RotationSpeed = FAST_R;       
                    tmpProperties.HasShield = false;                   
                    tmpProperties.ShieldTimeout = 0;                   
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Firebrick;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E5";
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 100;

                    break;
                case 4:
                    tmpProperties.GroundSpeed = MEDIUM_G;         
                    tmpProperties.RotationSpeed = MEDIUM_R;       
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.GhostWhite;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E2";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 150;
                    break;
                case 5:
                    tmpProperties.GroundSpeed = SLOW_G;         
                    tmpProperties.RotationSpeed = SLOW_R;       
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 5;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.DarkGray;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E3";
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 200;

                    break;
                case 6:
                    tmpProperties.GroundSpeed = FAST_G;         
                    tmpProperties.RotationSpeed = FAST_R;       
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Gray;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E7";
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 200;

                    break;
                // Types 7 and 8 use MaxHits 200000 with IsTerminator true, so after the final sync
                // Hits also starts at 200000. They differ only in speed, turn rate and Color. Both
                // use Tank_E13, no projectiles, behaviour 2 and score 5000.
                case 7: //Terminator

                    tmpProperties.GroundSpeed = SLOW_G;         
                    tmpProperties.RotationSpeed = SLOW_R;       
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 200000;
                    tmpProperties.IsTerminator = true;

                    tmpProperties.Color = Color.Yellow;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E13";
                    tmpProperties.MaxProjectiles = 0;
                    tmpProperties.IA_Behavior = 2;
                    tmpProperties.BaseScore = 5000;
                    break;
                case 8:  //Terminator red
                    
                    tmpProperties.GroundSpeed = MEDIUM_G;         
                    tmpProperties.RotationSpeed = MEDIUM_R;       
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 200000;  
                    tmpProperties.IsTerminator = true;

                    tmpProperties.Color = Color.OrangeRed;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E13";
                    tmpProperties.MaxProjectiles = 0;
                    tmpProperties.IA_Behavior = 2;
                    tmpProperties.BaseScore = 5000;

                    break;
                // Types 12 to 15 share the ghost traits: VV_FAST_R, one hit, coco projectiles,
                // AllowRotation false and SlowAnimation true. They leave IsTerminator at the
                // constructor's false. Ground speed is MEDIUM_G for 12, FAST_G for 13 and 15, and
                // V_FAST_G for 14.
                case 12:
                    tmpProperties.GroundSpeed = MEDIUM_G;          
                    tmpProperties.RotationSpeed = VV_FAST_R;        
                    tmpProperties.HasShield = false;                  
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;

                    tmpProperties.Color = Color.White;
                    tmpProperties.TankTexture = "Textures/Tank/ghost_1";
                    tmpProperties.ProjectileTexture = "Textures/Tank/coco";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.AllowRotation = false;

                    tmpProperties.SlowAnimation = true;
                    tmpProperties.BaseScore = 50;
                    break;
                case 13:
                    tmpProperties.GroundSpeed = FAST_G;          
                    tmpProperties.RotationSpeed = VV_FAST_R;       
                    tmpProperties.HasShield = false;                  
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;

                    tmpProperties.Color = Color.White;
                    tmpProperties.TankTexture = "Textures/Tank/ghost_2";
                    tmpProperties.ProjectileTexture = "Textures/Tank/coco";
                    tmpProperties.MaxProjectiles = 4;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.AllowRotation = false;

                    tmpProperties.SlowAnimation = true;
                    tmpProperties.BaseScore = 75;
                    break;
                case 14:
                    tmpProperties.GroundSpeed = V_FAST_G;          
                    tmpProperties.RotationSpeed = VV_FAST_R;       
                    tmpProperties.HasShield = false;                  
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;

                    tmpProperties.Color = Color.White;
                    tmpProperties.TankTexture = "Textures/Tank/ghost_3";
                    tmpProperties.ProjectileTexture = "Textures/Tank/coco";
                    tmpProperties.MaxProjectiles = 4;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.AllowRotation = false;

                    tmpProperties.SlowAnimation = true;
                    tmpProperties.BaseScore = 250;
                    break;
                // Type 15 is the only ghost with the item and Bonus flags, yet it scores 150,
                // below type 14's 250.
                case 15:
                    tmpProperties.GroundSpeed = FAST_G;          
                    tmpProperties.RotationSpeed = VV_FAST_R;       
                    tmpProperties.HasShield = false;                  
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = true;

                    tmpProperties.MaxHits = 1;

                    tmpProperties.Color = Color.White;
                    tmpProperties.TankTexture = "Textures/Tank/ghost_4";
                    tmpProperties.ProjectileTexture = "Textures/Tank/coco";
                    tmpProperties.MaxProjectiles = 4;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.AllowRotation = false;

                    tmpProperties.SlowAnimation = true;
                    tmpProperties.BaseScore = 150;
                    tmpProperties.Bonus = true;
                    break;
                // Type 16 keeps the constructor's bullet ProjectileTexture and AllowRotation true,
                // and colours the shared Tank_R1 texture MediumVioletRed.
                case 16:
                    tmpProperties.GroundSpeed = VV_SLOW_G;       
                    tmpProperties.RotationSpeed = VV_FAST_R;    
                    tmpProperties.HasShield = false;              
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = true;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.MediumVioletRed;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R1";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 500;
                    tmpProperties.Bonus = true;
                    break;
                // Types 17 to 24 form a LightBlue set on the R textures, all with VV_FAST_R and
                // one projectile. Each texture pairs with one stat profile: Tank_R1 with MEDIUM_G
                // and one hit, Tank_R2 with FAST_G and one hit, Tank_R3 with SLOW_G and five hits.
                // Types 17 to 19 use behaviour 0, while 20 to 24 use behaviour 1 and score higher;
                // for example, 17 scores 50 and 20 scores 150.
                case 17:
                    tmpProperties.GroundSpeed = MEDIUM_G;          
                    tmpProperties.RotationSpeed = VV_FAST_R;       
                    tmpProperties.HasShield = false;                  
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R1";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 50;
                    break;
                case 18:
                    tmpProperties.GroundSpeed = SLOW_G;        
                    tmpProperties.RotationSpeed = VV_FAST_R;   
                    tmpProperties.HasShield = false;            
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 5;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R3";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 100;
                    break;
                case 19:
                    tmpProperties.GroundSpeed = FAST_G;     
                    tmpProperties.RotationSpeed = VV_FAST_R;     
                    tmpProperties.HasShield = false;                
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R2";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 0;
                    tmpProperties.BaseScore = 100;
                    break;
                case 20:
                    tmpProperties.GroundSpeed = MEDIUM_G;       
                    tmpProperties.RotationSpeed = VV_FAST_R;      
                    tmpProperties.HasShield = false;                   
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R1";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 150;
                    break;
                case 21:
                    tmpProperties.GroundSpeed = SLOW_G;       
                    tmpProperties.RotationSpeed = VV_FAST_R;     
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 5;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R3";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 200;
                    break;
                case 22:
                    tmpProperties.GroundSpeed = FAST_G;       
                    tmpProperties.RotationSpeed = VV_FAST_R;      
                    tmpProperties.HasShield = false;               
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R2";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 200;
                    break;
                case 23:
                    tmpProperties.GroundSpeed = SLOW_G;     
                    tmpProperties.RotationSpeed = VV_FAST_R;     
                    tmpProperties.HasShield = false;             
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 5;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R3";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 200;
                    break;
                case 24: 
                    tmpProperties.GroundSpeed = FAST_G;      
                    tmpProperties.RotationSpeed = VV_FAST_R;     
                    tmpProperties.HasShield = false;                 
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LightBlue;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_R2";
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 200;
                    break;
                // Types 25 and 26 share Tank_M1, LimeGreen, MEDIUM_G and three projectiles. Type
                // 25 carries the item and bonus flags, while 26 switches its projectile to
                // bulletMono.
                case 25:
                    tmpProperties.GroundSpeed = MEDIUM_G;        
                    tmpProperties.RotationSpeed = VV_FAST_R;       
                    tmpProperties.HasShield = false;             
                    tmpProperties.ShieldTimeout = 0;                     
                    tmpProperties.HasItem = true;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LimeGreen;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_M1";
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 150;
                    tmpProperties.Bonus = true;
                    break;
                case 26:
                    tmpProperties.GroundSpeed = MEDIUM_G;        
                    tmpProperties.RotationSpeed = VV_FAST_R;     
                    tmpProperties.HasShield = false;             
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LimeGreen;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_M1";
                    tmpProperties.ProjectileTexture = "Textures/Tank/bulletMono";
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 150;
                    break;
                // Type 27 uses the buggyblack texture with V_FAST_G and MEDIUM_R, and keeps the
                // constructor's bullet projectile.
                case 27:
                    tmpProperties.GroundSpeed = V_FAST_G;     
                    tmpProperties.RotationSpeed = MEDIUM_R;    
                    tmpProperties.HasShield = false;                
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.White;
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.TankTexture = "Textures/Tank/buggyblack";
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.IA_Behavior = 1;
                    tmpProperties.BaseScore = 250;
                    break;

            }
            // Each case sets MaxHits but not Hits, which the constructor left at 3. Copying it
            // here makes the starting count match: without this, type 2 would start with 3 of 4
            // hits and type 7 with 3 of 200000.
            tmpProperties.Hits = tmpProperties.MaxHits;
            return tmpProperties;
        }

        /// <summary>
        /// Maps a player's tank choice to a preset. Cases 0 to 13 are listed, and any other int
        /// takes the default branch, which matches case 0. No case sets IA_Behavior, BaseScore,
        /// Bonus or AllowRotation, so player tanks keep the constructor's values for those fields.
        /// </summary>
        public static TankProperties getPlayerProperties(int ID)
        {
            TankProperties tmpProperties = new TankProperties();
            tmpProperties.TankID = ID;
            switch (ID)
            {
                // Case 0 and default assign the same values, so an unlisted choice falls back to
                // this RoyalBlue preset while TankID keeps the requested number.
                case 0:  //Registro 02     //AZUL
                    tmpProperties.GroundSpeed = MEDIUM_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = MEDIUM_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 3;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.RoyalBlue;
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_01";
                    break;
                // Cases 0 to 4 all use Tank_01 and differ in turn rate, hits and projectiles. The
                // faster-turning 2 and 3 get two projectiles, while the slower-turning 1 gets
                // four.
                case 1:  //Registro 22       //VERDE
                    tmpProperties.GroundSpeed = MEDIUM_G;         
                    tmpProperties.RotationSpeed = SLOW_R;       
                    tmpProperties.HasShield = false;               
                    tmpProperties.ShieldTimeout = 0;             
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 3;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Lime; 
                    tmpProperties.MaxProjectiles = 4;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_01";
                    break;
                case 2:  //Registro 57       //AMARILLO
                    tmpProperties.GroundSpeed = MEDIUM_G;      
                    tmpProperties.RotationSpeed = FAST_R;    
                    tmpProperties.HasShield = false;                
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 3;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Yellow;
                    tmpProperties.MaxProjectiles = 2;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_01";
                    break;
                case 3:  //Registro 65       //ROJO
                    tmpProperties.GroundSpeed = FAST_G;       
                    tmpProperties.RotationSpeed = FAST_R;      
                    tmpProperties.HasShield = false;               
                    tmpProperties.ShieldTimeout = 0;                 
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 2;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Red;
                    tmpProperties.MaxProjectiles = 2;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_01";
                    break;
                case 4:  //Registro 92       //NARANJA
                    tmpProperties.GroundSpeed = MEDIUM_G;    
                    tmpProperties.RotationSpeed = MEDIUM_R; 
                    tmpProperties.HasShield = false;       
                    tmpProperties.ShieldTimeout = 0;     
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 4;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Orange;
                    tmpProperties.MaxProjectiles = 4;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_01";
                    break;
                case 5:  //Registro 101      //VERDE OSCURO
                    tmpProperties.GroundSpeed = MEDIUM_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = SLOW_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 5;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.DarkGreen;
                    tmpProperties.MaxProjectiles = 5;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E6";
                    break;
                // Cases 6, 8 and 9 pair VV_FAST_R with a small magazine: one projectile for 6 and
                // 8, three for 9. Choices 6 and 9 have a single hit.
                case 6:  //Retro       //Oro
                    tmpProperties.GroundSpeed = FAST_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = VV_FAST_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Gold;
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.TankTexture = "Textures/Tank/retro";
                    break;
                // Cases 7 and 12 are the only player presets on VV_FAST_G, the top of the ground
                // ladder.
                case 7:  //buggy       //blanco
                    tmpProperties.GroundSpeed = VV_FAST_G;  
                    tmpProperties.RotationSpeed = MEDIUM_R;

                    tmpProperties.HasShield = false;
                    tmpProperties.ShieldTimeout = 0;
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 3;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.White;
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.TankTexture = "Textures/Tank/buggy";
                    break;
                case 8:  //mono       //verde
                    tmpProperties.GroundSpeed = FAST_G;  
                    tmpProperties.RotationSpeed = VV_FAST_R;

                    tmpProperties.HasShield = false;
                    tmpProperties.ShieldTimeout = 0;
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 3;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.LimeGreen;
                    tmpProperties.MaxProjectiles = 1;
                    tmpProperties.TankTexture = "Textures/Tank/monocromo";
                    tmpProperties.ProjectileTexture = "Textures/Tank/bulletMono";
                    break;
                // Case 9 is the only player preset with SlowAnimation and the coco projectile, the
                // combination the enemy ghost types use.
                case 9:  //pacman       //amarillo
                    tmpProperties.GroundSpeed = V_FAST_G;  
                    tmpProperties.RotationSpeed = VV_FAST_R;

                    tmpProperties.HasShield = false;
                    tmpProperties.ShieldTimeout = 0;
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 1;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Yellow;
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.TankTexture = "Textures/Tank/pacman";
                    tmpProperties.ProjectileTexture = "Textures/Tank/coco";
                    tmpProperties.SlowAnimation = true;
                    break;
                case 10:  //Registro 65       //ROJO
                    tmpProperties.GroundSpeed = FAST_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = FAST_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 4;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Sienna;
                    tmpProperties.MaxProjectiles = 4;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E1";
                    break;
                case 11:  //negro       //plateado 
                    tmpProperties.GroundSpeed = V_FAST_G;   
                    tmpProperties.RotationSpeed = V_FAST_R; 

                    tmpProperties.HasShield = false;       
                    tmpProperties.ShieldTimeout = 0;     

                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 5;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Silver;
                    tmpProperties.MaxProjectiles = 5;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E3";
                    break;
                // Case 12 has the top ground and turn rates together with six projectiles, the
                // most in either table, and six hits, tied with case 13.
                case 12:  //desk     //oro
                    tmpProperties.GroundSpeed = VV_FAST_G;    
                    tmpProperties.RotationSpeed = VV_FAST_R;   

                    tmpProperties.HasShield = false;       
                    tmpProperties.ShieldTimeout = 0;    

                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 6;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.Gold;
                    tmpProperties.MaxProjectiles = 6;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E4";
                    break;
                // Case 13 is the player terminator: IsTerminator is true and it has no
                // projectiles, but it gets only 6 hits, against the 200000 of enemy types 7 and 8.
                case 13:  //terminator      
                    tmpProperties.GroundSpeed = SLOW_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = SLOW_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 6;
                    tmpProperties.IsTerminator = true;

                    tmpProperties.Color = Color.White;
                    tmpProperties.MaxProjectiles = 0;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_E13";
                    break;
                default:    //Registro 02     //AZUL
                    tmpProperties.GroundSpeed = MEDIUM_G;          //Velocidad de avance  
                    tmpProperties.RotationSpeed = MEDIUM_R;        //Velocidad de giro    
                    tmpProperties.HasShield = false;                  //¿Tiene protección?
                    tmpProperties.ShieldTimeout = 0;                      //Duración de la protección
                    tmpProperties.HasItem = false;

                    tmpProperties.MaxHits = 3;
                    tmpProperties.IsTerminator = false;

                    tmpProperties.Color = Color.RoyalBlue;
                    tmpProperties.MaxProjectiles = 3;
                    tmpProperties.TankTexture = "Textures/Tank/Tank_01";
                    break;
            }
            // Same sync as the enemy table: each case sets only MaxHits, so without this line case
            // 5 would start at 3 hits out of 5.
            tmpProperties.Hits = tmpProperties.MaxHits;
            return tmpProperties;
        }
    }
}
