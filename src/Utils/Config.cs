using System;
using System.IO;
using System.Collections.Generic;
using System.IO.IsolatedStorage;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework;

namespace Tanks_Classic.Utils
{
    /// <summary>
    /// Esta clase carga y guarda la configuración asignada por el usuario en el 
    /// almacenamiento del dispositivo. También se encarga de guardar información 
    /// de relevancia estadística para que no se pierdan las estadísticas en caso 
    /// de abandonar la partida y, por proporcionar esta información a los medallones y
    /// mensaje de victoria.
    /// </summary>
    public static class Config
    {
        #region Fields
        //Estado general
        public static bool IsTrial;
        public static GameStats Stats;
        public static float SaveGameVersion;
        public static int Mode;

        //Progreso
        public static int BronzeMedalNumber;
        public static int SilverMedalNumber;
        public static int GoldMedalNumber;
        public static int UnlockedLevels;
        public static int PacWarsUnlockedLevels;
        public static int UnlockedTanks;

        //Totales estadísticos
        public static TimeSpan TotalSpentTime;
        public static int TotalTanksDestroyed;
        public static int TotalItemsPickedUp;
        public static int TotalLostTanks;
        public static int TotalUsedTanks;
        public static int TimesHit;
        public static long Projectiles;
        public static long Hits;

        //Trucos desbloqueados
        public static bool Cheat1234Unlocked;
        public static bool Cheat1111Unlocked;
        public static bool Cheat1618Unlocked;
        public static bool Cheat3141Unlocked;
        public static bool Cheat2414Unlocked;

        //Ajustes
        public static bool Sound;
        public static int PlayerTankID;
        public static Color HudColor;
        public static Color BackgroundColor;

        //Medallas
        public static bool[] BronzeMedals = new bool[51];
        public static bool[] SilverMedals = new bool[51];
        public static bool[] GoldMedals = new bool[51];

        //Mundos de los modos adicionales
        public static bool[] RetroUnlockedWorlds = new bool[GameConstants.WORLD_NUMBER];
        public static bool[] NightmareUnlockedWorlds = new bool[GameConstants.WORLD_NUMBER];

        //Datos estadísticos
        public static int[] TanksDestroyed         = new int[GameConstants.ENEMY_TANKS];
        public static int[] ItemsPickedUp          = new int[GameConstants.ITEM_TYPES];
        public static int[] LostTanks              = new int[GameConstants.PLAYER_TANKS];
        public static int[] UsedTanks              = new int[GameConstants.PLAYER_TANKS];
        public static bool[] Tanks                 = new bool[GameConstants.PLAYER_TANKS];

        //Modos de juego
        public static bool ModeRetroUnlocked           = false;
        public static bool ModeNightmareUnlocked       = false;
        public static bool ModePacWarsUnlocked          = false;

        //guarda los intentos para los misiones de la demo
        public static int TrialUnlockedLevels = 0;

        //Guarda el último nivel casual jugado (para pasar al siguiente después de una derrota)
        public static int UltimoNivelJugado = 0;

        /// <summary>
        /// El esquema de control elegido como preferencia por el jugador.
        /// /// </summary>
        public static ControlScheme Control = ControlScheme.VIRTUAL_PAD;


        //Datos para el modo supervivencia
        public static int[] SurvivalScores       = new int[10];
        public static int[] SurvivalScoreTanks   = new int[10];
        public static int[] SurvivalScoreLevel   = new int[10];
        public static int SurvivalMaxLevel       = 1;
        public static int SurvivalDebugLevel     = 1;
        #endregion

        #region Functions
        private static IsolatedStorageFile storage;

        /// <summary>
        /// Carga la configuración desde el almacenamiento del dispositivo.
        /// </summary>
        public static void CargarConfig(){
            //Chequamos si estamos en modo trial
            IsTrial = Guide.IsTrialMode;
            
            storage = IsolatedStorageFile.GetUserStoreForApplication();

            #region Parte 1: Configuración principal (títulos desbloqueados, medallas obtenidas, ajustes)
            if (!storage.FileExists("datos"))
            {
                RestablecerConfig();
            }
            else
            {
                // A missing "datos" file resets every field to defaults and writes a fresh file;
                // an existing one is read back field by field.
                StreamReader fich = new StreamReader(new IsolatedStorageFileStream("datos",
                     FileMode.Open, storage));

                if (fich != null)
                {
                    // The read order here must match the write order in GuardarConfig exactly; the
                    // file has no keys, so inserting or moving a field shifts every later value.
                    readLine(fich, out SaveGameVersion, 1);

                    BronzeMedalNumber = 0;
                    // Each medal array holds 51 entries, so slots 1 to 50 can map straight to
                    // level numbers; the counters are rebuilt from the flags rather than stored.
                    for(int i = 0; i < 51; i++)
                    {
                        readLine(fich, out BronzeMedals[i]);
                        if(BronzeMedals[i])
                            BronzeMedalNumber++;
                    }

                    SilverMedalNumber = 0;
                    for (int i = 0; i < 51; i++)
                    {
                        readLine(fich, out SilverMedals[i]);
                        if (SilverMedals[i])
                            SilverMedalNumber++;
                    }

                    GoldMedalNumber = 0;
                    for (int i = 0; i < 51; i++)
                    {
                        readLine(fich, out GoldMedals[i]);
                        if (GoldMedals[i])
                            GoldMedalNumber++;
                    }

                    readLine(fich, out UnlockedLevels, 1);

                    for(int i= 0; i < GameConstants.WORLD_NUMBER; ++i)
                        readLine(fich, out RetroUnlockedWorlds[i]);

                    for (int i = 0; i < GameConstants.WORLD_NUMBER; ++i)
                        readLine(fich, out NightmareUnlockedWorlds[i]);

                    readLine(fich, out PacWarsUnlockedLevels, 1);

                    //Estadísticas
                    float resultado;
                    // The total time is stored as milliseconds and read back through a float, so
                    // large totals lose precision; about 16.7 million ms (roughly 4.6 hours) is
                    // where whole milliseconds stop being exact.
                    readLine(fich, out resultado, 0);
                    TotalSpentTime = TimeSpan.FromMilliseconds(resultado);

                    TotalTanksDestroyed = 0;

                    for (int i = 0; i < GameConstants.ENEMY_TANKS; i++)
                    {
                        readLine(fich, out TanksDestroyed[i]);
                        TotalTanksDestroyed += TanksDestroyed[i];
                    }

                    TotalItemsPickedUp = 0;
                    for (int i = 0; i < GameConstants.ITEM_TYPES; i++)
                    {
                        readLine(fich, out ItemsPickedUp[i]);
                        TotalItemsPickedUp += ItemsPickedUp[i];
                    }

                    TotalLostTanks = 0;
                    for (int i=0; i<GameConstants.PLAYER_TANKS; i++)
                    {
                        readLine(fich, out LostTanks[i]);
                        TotalLostTanks += LostTanks[i];
                    }

                    TotalUsedTanks = 0;
                    for (int i = 0; i < GameConstants.PLAYER_TANKS; i++)
                    {
                        readLine(fich, out UsedTanks[i]);
                        TotalUsedTanks += UsedTanks[i];
                    }

                    readLine(fich, out TimesHit);
                    readLine(fich, out Projectiles);
                    readLine(fich, out Hits);

                    // Starting at -4 discounts the four tanks that RestablecerConfig always
                    // unlocks, so UnlockedTanks counts only earned tanks, for example 6 true flags
                    // give 2.
                    UnlockedTanks = -4;

                    for (int i = 0; i < GameConstants.PLAYER_TANKS; i++)
                    {
                        readLine(fich, out Tanks[i]);
                        if (Tanks[i])
                            UnlockedTanks++;
                    }

                    readLine(fich, out ModeRetroUnlocked);
                    readLine(fich, out ModeNightmareUnlocked);
                    readLine(fich, out ModePacWarsUnlocked);

                    readLine(fich, out Cheat1234Unlocked);
                    readLine(fich, out Cheat1111Unlocked);
                    readLine(fich, out Cheat1618Unlocked);
                    readLine(fich, out Cheat3141Unlocked);
                    readLine(fich, out Cheat2414Unlocked);

                    readLine(fich, out Sound, true);

                    readLine(fich, out PlayerTankID);

                    //Intentos para trial
                    readLine(fich, out TrialUnlockedLevels, 1);

                    //Forma de control
                    if (SaveGameVersion == 1.0f)
                    {
                        Control = ControlScheme.VIRTUAL_PAD;
                        SaveGameVersion = 1.1f;
                    }
                    else
                    {
                        //nos cargamos como int para mayor compatibilidad en el futuro...
                        int readThis = 0;
                        // The scheme is stored as its integer value, so the enum values must keep
                        // their numbers for old saves to load.
                        readLine(fich, out readThis);
                        Control = (ControlScheme)readThis;
                    }
                    
                    fich.Close();

                    //Chequamos también el color del hud y datos miscelaneos
                    HudColor = Color.White;
                    // These colours are fixed on every load and are not part of the file.
                    BackgroundColor = new Color(24, 24, 24);
                }
            }
            #endregion

            #region Parte 2: datos para modos de supervivencia
            // When the survival file is missing, the method returns early with the default table,
            // and nothing is written until the next save.
            if (!storage.FileExists("survivaldata"))
            {
                RestablecerSurvivalData();
                return;
            }

            StreamReader fich2 = new StreamReader(new IsolatedStorageFileStream("survivaldata",
                 FileMode.Open, storage));

            if (fich2 != null)
            {
                // Each table row is stored as three consecutive lines: score, tank ID, then level.
                for (int i = 0; i < 10; i++)
                {
                    readLine(fich2, out SurvivalScores[i]);
                    readLine(fich2, out SurvivalScoreTanks[i]);
                    readLine(fich2, out SurvivalScoreLevel[i]);
                }

                readLine(fich2, out SurvivalMaxLevel, 1);


                fich2.Close();
            }
            #endregion
        }

        /// <summary>
        /// Función para guardar cambios (activar sonido, también actualiza
        /// estadísticas del juego).
        /// </summary>
        public static void GuardarConfig()
        {
            //por si acaso nos han detectao en medio del juego
            IsTrial = Guide.IsTrialMode;

            StreamWriter fich = new StreamWriter(new IsolatedStorageFileStream("datos",FileMode.Create,storage));

            // Every value goes on its own line through ToString, in the same order that
            // CargarConfig reads them.
            fich.WriteLine(SaveGameVersion.ToString());

            for (int i = 0; i < 51; i++)
                fich.WriteLine(BronzeMedals[i].ToString());

            for (int i = 0; i < 51; i++)
                fich.WriteLine(SilverMedals[i].ToString());

            for (int i = 0; i < 51; i++)
                fich.WriteLine(GoldMedals[i].ToString());

            fich.WriteLine(UnlockedLevels.ToString());

            for (int i = 0; i < GameConstants.WORLD_NUMBER; ++i)
                fich.WriteLine(RetroUnlockedWorlds[i].ToString());

            for (int i = 0; i < GameConstants.WORLD_NUMBER; ++i)
                fich.WriteLine(NightmareUnlockedWorlds[i].ToString());

            fich.WriteLine(PacWarsUnlockedLevels.ToString());

            // TotalMilliseconds is a double, but loading parses it as a float.
            fich.WriteLine(TotalSpentTime.TotalMilliseconds.ToString());

            for (int i = 0; i < GameConstants.ENEMY_TANKS; i++)
                fich.WriteLine(TanksDestroyed[i].ToString());

            for (int i = 0; i < GameConstants.ITEM_TYPES; i++)
                fich.WriteLine(ItemsPickedUp[i].ToString());

            for (int i = 0; i < GameConstants.PLAYER_TANKS; i++)
                fich.WriteLine(LostTanks[i].ToString());

            for (int i = 0; i < GameConstants.PLAYER_TANKS; i++)
                fich.WriteLine(UsedTanks[i].ToString());

            fich.WriteLine(TimesHit.ToString());
            fich.WriteLine(Projectiles.ToString());
            fich.WriteLine(Hits.ToString());


            for (int i = 0; i < GameConstants.PLAYER_TANKS; i++)
                fich.WriteLine(Tanks[i].ToString());

            fich.WriteLine(ModeRetroUnlocked.ToString());
            fich.WriteLine(ModeNightmareUnlocked.ToString());
            fich.WriteLine(ModePacWarsUnlocked.ToString());

            fich.WriteLine(Cheat1234Unlocked.ToString());
            fich.WriteLine(Cheat1111Unlocked.ToString());
            fich.WriteLine(Cheat1618Unlocked.ToString());
            fich.WriteLine(Cheat3141Unlocked.ToString());
            fich.WriteLine(Cheat2414Unlocked.ToString());

            fich.WriteLine(Sound.ToString());

            fich.WriteLine(PlayerTankID.ToString());

            //intentos para trial
            fich.WriteLine(TrialUnlockedLevels.ToString());

            //Control
            fich.WriteLine(((int)Control).ToString());

            fich.Close();

            // The survival table is saved with the main file, so any full save also rewrites it.
            GuardarSurvivalData();
        }

        /// <summary>
        /// Restablece los datos de la tabla de puntuación de los modos de supervivencia.
        /// </summary>
        public static void RestablecerSurvivalData()
        {
            for (int i = 0; i < 10; i++)
            {
                SurvivalScores[i] = 0;
                SurvivalScoreTanks[i] = 0;
                // Level 1 rather than 0 matches SurvivalMaxLevel's minimum.
                SurvivalScoreLevel[i] = 1;
            }

            SurvivalMaxLevel = 1;
        }

        /// <summary>
        /// Guarda los datos de la tabla de puntuación de los modos de supervivencia
        /// </summary>
        public static void GuardarSurvivalData()
        {
            StreamWriter fich = new StreamWriter(new IsolatedStorageFileStream("survivaldata",
                 FileMode.Create, storage));

            for (int i = 0; i < 10; i++)
            {
                fich.WriteLine(SurvivalScores[i].ToString());
                fich.WriteLine(SurvivalScoreTanks[i].ToString());
                fich.WriteLine(SurvivalScoreLevel[i].ToString());
            }

            fich.WriteLine(SurvivalMaxLevel.ToString());

            fich.Close();
        }

        /// <summary>
        /// Restablece la configuración a su estado por defecto.
        /// </summary>
        public static void RestablecerConfig(){

            // Fresh saves start at 1.1, so they already carry the control line.
            SaveGameVersion = 1.1f;

            #region datos de progreso
            for (int i = 0; i < 51; i++)
            {
                BronzeMedals[i] = false;
                SilverMedals[i] = false;
                GoldMedals[i] = false;
            }

            BronzeMedalNumber = 0;
            SilverMedalNumber = 0;
            GoldMedalNumber = 0;

            UnlockedLevels = 1;

            for (int i = 0; i < GameConstants.WORLD_NUMBER; ++i)
            {
                RetroUnlockedWorlds[i] = false;
                NightmareUnlockedWorlds[i] = false;
            }

            PacWarsUnlockedLevels = 1;

            #endregion

            #region Datos de estadísticas
            //estadísticas
            TotalSpentTime = TimeSpan.FromMilliseconds(0.0);

            for(int i = 0; i< GameConstants.ENEMY_TANKS; i++)
            {
                TanksDestroyed[i] = 0;
            }
            for (int i = 0; i < GameConstants.ITEM_TYPES; i++)
            {
                ItemsPickedUp[i] = 0;
            }
            for (int i = 0; i < GameConstants.PLAYER_TANKS; i++)
            {
                LostTanks[i] = 0;
                UsedTanks[i] = 0;
            }

            TimesHit = 0;
            Projectiles = 0;
            Hits = 0;
            #endregion

            #region tanques desbloqueados y modos de juego
            for (int i = 0; i < GameConstants.PLAYER_TANKS; i++)
            {
                Tanks[i] = false;
            }

            // desbloqueamos el Azul_Mediano, Azul_Medio, Azul_Pesado y Azul_Super_Pesado
            Tanks[0] = true;
            Tanks[1] = true;
            Tanks[2] = true;
            Tanks[3] = true;


            // This is 0 even though four tanks are unlocked, which agrees with the -4 offset used
            // when loading.
            UnlockedTanks = 0;
            ModeNightmareUnlocked = false;
            ModePacWarsUnlocked = false;
            ModeRetroUnlocked = false;

            Cheat1111Unlocked = false;
            Cheat1234Unlocked = false;
            Cheat1618Unlocked = false;
            Cheat2414Unlocked = false;
            Cheat3141Unlocked = false;

            Sound = true; //activado por defecto

            PlayerTankID = 0; //Tanque por defecto

            //intentos del trial
            TrialUnlockedLevels = 1;

            Control = ControlScheme.VIRTUAL_PAD;

            #endregion

            //Datos adicionales del juego (solo de configuracion del archivo principal)
            HudColor = Color.White;
            BackgroundColor = new Color(24, 24, 24);
            RestablecerSurvivalData();

            //Guardamos configuración
            GuardarConfig();
        }

        /// <summary>
        /// Restablece las estadísticas de la partida actual para comenzar una nueva.
        /// </summary>
        public static void RestablecerGameStats()
        {
            //formato: (tipo + identificador para saber cual -id)
            Stats.EnemyTanksDestroyed = new int[GameConstants.ENEMY_TANKS];
            for (int i = 0; i < GameConstants.ENEMY_TANKS; i++)
            {
                Stats.EnemyTanksDestroyed[i] = 0;
            }
            Stats.Hits = 0;
            Stats.Items = new int[GameConstants.ITEM_TYPES];
            for (int i = 0; i < GameConstants.ITEM_TYPES; i++)
            {
                Stats.Items[i] = 0;
            }
            Stats.Level= 0; //identificador del nivel
            Stats.Projectiles = 0;
            Stats.TimeSpent = TimeSpan.FromMilliseconds(0.0); //tiempo que ha llevao intentar lograr el objetivo
            Stats.TimesHit = 0;
            Stats.Victory = false;
            Stats.Multiplier = 1;
            Stats.SurvivalLevel = 1; //solo para los niveles adicionales, donde se generan infinitamente
            Stats.Score = 0;
            // Score compared against the fifth-ranked entry (index 4).
            Stats.LastScore = SurvivalScores[4]; //para comprobar si hemos superado la última puntuación
            //(la cuarta clasificada, para que la quinta pueda ser también mejorada)

        }

        /// <summary>
        /// Aplica los datos que han quedado en las estadísticas al finalizar un nivel a los datos persistentes
        /// del juego.
        /// </summary>
        public static void AplicarGameStats()
        {
            //si estamos en la demo, no guardamos puntuaciones estadísticas generales
            if (!IsTrial)
            {
                for (int i = 0; i < GameConstants.ENEMY_TANKS; i++)
                {
                    TanksDestroyed[i] += Stats.EnemyTanksDestroyed[i];
                }
                Hits += Stats.Hits;
                for (int i = 0; i < GameConstants.ITEM_TYPES; i++)
                {
                    ItemsPickedUp[i] += Stats.Items[i];
                }
                Projectiles += Stats.Projectiles;
                //recordemos que el tiempo lo sumamos (nos da el total del juego pues)
                TotalSpentTime += Stats.TimeSpent;
                TimesHit += Stats.TimesHit;

            }

            // Mode 4 is treated as survival; every other mode counts one use for the current tank,
            // plus one loss when there was no victory.
            if (Mode != 4)
            {
                //Chequeo de estadísticas de victoria o derrota para cada tanque.
                UsedTanks[PlayerTankID]++;
                if (!Stats.Victory)
                {
                    LostTanks[PlayerTankID]++;
                }
            }
            else //Estamos en el modo de supervivencia
            {
                // A score must beat the tenth entry to enter the table; equal scores are rejected.
                if (Stats.Score > SurvivalScores[9]) //conseguimos puntuación
                {
                    //Ordenamos en la tabla
                    int position = 0;
                    bool found = false;
                    // Finds the first slot with a lower score, or slot 9 as a fallback. For
                    // example, with scores 50,40,30 and a score of 35, the position is 2.
                    while (!found)
                    {
                        if ((Stats.Score > SurvivalScores[position]) || (position == 9))
                        {
                            found = true;
                        }
                        else //seguimos buscando
                        {
                            position++;
                        }
                    }

                    //colocamos las entradas a partir de esa posición
                    for (int i = 9; i >= position; i--)
                    {
                        if (i > 0)
                        {
                            SurvivalScores[i] = SurvivalScores[i - 1];
                            SurvivalScoreTanks[i] = SurvivalScoreTanks[i - 1];
                            SurvivalScoreLevel[i] = SurvivalScoreLevel[i - 1];
                        }
                    }

                    SurvivalScores[position] = Stats.Score;
                    SurvivalScoreTanks[position] = PlayerTankID;
                    // A victory at level 20 or above is stored as 21, to set it apart from runs
                    // that ended while still playing.
                    if (Stats.Victory && Stats.SurvivalLevel >= 20) //el nivel guardado es 21 como fin máximo (para que haya un lugar en los infinitos)
                    {
                        SurvivalScoreLevel[position] = 21;
                    }
                    else
                    {
                        SurvivalScoreLevel[position] = Stats.SurvivalLevel;
                    }
                }

                //Puede que no hayamos obtenido puntuación, pero si que hayamos obtenido más nivel
                if (SurvivalMaxLevel < Stats.SurvivalLevel)
                {
                    SurvivalMaxLevel = Stats.SurvivalLevel;
                }
            }
        }

        /// <summary>
        /// Lee un valor entero de una línea del archivo de configuración.
        /// </summary>
        /// <param name="streamReader">El puntero del fichero.</param>
        /// <param name="resultado">Variable en la que guardar el resultado</param>
        /// <returns>False si ha habido error (saltado excepción), True si no</returns>
        static bool readLine(StreamReader streamReader, out int resultado, int defaultValue = 0)
        {
            bool success = true;

            try{
                // A line that fails to parse, or is missing at the end of a damaged file, gives
                // the default.
                if (!Int32.TryParse(streamReader.ReadLine(), out resultado))
                    resultado = defaultValue;
            }catch(SystemException){
                resultado = defaultValue;
                success = false;
            }

            return success;
        }


        /// <summary>
        /// Lee un valor float de una línea del archivo de configuración.
        /// </summary>
        /// <param name="streamReader">El puntero del fichero.</param>
        /// <param name="resultado">Variable en la que guardar el resultado</param>
        /// <returns>False si ha habido error (saltado excepción), True si no</returns>
        static bool readLine(StreamReader streamReader, out float resultado, float defaultValue = -1)
        {
            bool success = true;

            try
            {
                // Parsing uses the current culture, the same as the float written by ToString.
                if (!float.TryParse(streamReader.ReadLine(), out resultado))
                    resultado = defaultValue;
            }
            catch (SystemException)
            {
                resultado = defaultValue;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Lee un valor booleano de una línea del archivo de configuración.
        /// </summary>
        /// <param name="streamReader">El puntero del fichero.</param>
        /// <param name="resultado">Variable en la que guardar el resultado</param>
        /// <returns>False si ha habido error (saltado excepción), True si no</returns>
        static bool readLine(StreamReader streamReader, out bool resultado, bool defaultValue = false)
        {
            bool success = true;

            try
            {
                // Accepts "True" or "False" as written by bool.ToString; any other text gives
                // the default.
                if (!bool.TryParse(streamReader.ReadLine(), out resultado))
                    resultado = defaultValue;
            }
            catch (SystemException)
            {
                resultado = defaultValue;
                success = false;
            }

            return success;
        }

        /// <summary>
        /// Lee un valor entero largo de una línea del archivo de configuración.
        /// </summary>
        /// <param name="streamReader">El puntero del fichero.</param>
        /// <param name="resultado">Variable en la que guardar el resultado</param>
        /// <returns>False si ha habido error (saltado excepción), True si no</returns>
        static bool readLine(StreamReader streamReader, out long resultado, long defaultValue = 0)
        {
            bool success = true;

            try
            {
                if (!long.TryParse(streamReader.ReadLine(), out resultado))
                    resultado = defaultValue;
            }
            catch (SystemException)
            {
                resultado = defaultValue;
                success = false;
            }

            return success;
        }


    /// <summary>
    /// Chequea si hemos obtenido alguna medalla suficiente para que haya estrenado
    /// algún vehículo
    /// </summary>
    /// <returns>Lista de desbloqueos</returns>
    public static List<int> ChequearDesbloqueos()
    {
        List<int> result = new List<int>();

        //Todas las medallas de bronce de algún mundo para el desbloqueo del tanque interactivo

        if (!Tanks[4])
        {
            bool first = false;
            for (int i = 0; i < GameConstants.WORLD_NUMBER && !first; i++)
            {
                if (ChequearMedallasBronceMundo(i))
                {
                    first = true;
                }
            }
            if (first)
            {
                Tanks[4] = true;
                result.Add(4);
            }
        }

        //Más de 50 niveles desbloqueados para el desbloqueo del tanque retro
        if (!Tanks[5] && (UnlockedLevels > GameConstants.LEVEL_NUMBER))
        {
            Tanks[5] = true;
            result.Add(5);
        }

        //Medallas de plata mundo 1 para par.
        if (!Tanks[6] && ChequearMedallasPlataMundo(0))
        {
            Tanks[6] = true;
            result.Add(6);
        }

        //Medallas de oro mundo 2 para asc
        if (!Tanks[7] && ChequearMedallasOroMundo(1))
        {
            Tanks[7] = true;
            result.Add(7);
        }

        //Medallas de plata mundo adicional para nightmare
        if (!Tanks[8] && ChequearMedallasPlataMundo(5))
        {
            Tanks[8] = true;
            result.Add(8);
        }

        //Niveles completados del modo Pac-wars:
        if (!Tanks[9] && (PacWarsUnlockedLevels > GameConstants.PAC_LEVEL_NUMBER))
        {
            Tanks[9] = true;
            result.Add(9);
        }

        //Medallas de bronce: Transformable
        if (!Tanks[10] && BronzeMedalNumber >= 15)
        {
            Tanks[10] = true;
            result.Add(10);
        }

        //Medallas de plata: Montaje
        if (!Tanks[11] && SilverMedalNumber >= 25)
        {
            Tanks[11] = true;
            result.Add(11);
        }

        //Medallas de oro: dron
        if (!Tanks[12] && GoldMedalNumber >= 35)
        {
            Tanks[12] = true;
            result.Add(12);
        }

        //Todos los tanques anteriores: flower
        if (!Tanks[13] && 
            Tanks[10] && 
            Tanks[11] && 
            Tanks[12] && 
            Tanks[9])
        {
            Tanks[13] = true;
            result.Add(13);
        }

        //Desbloqueos para los modos de juego

        for (int i = 0; i < GameConstants.WORLD_NUMBER; ++i)
        {
            //Cada mundo contiene 8 niveles
            // The last world holds levels 41 to 50, so it is complete only once level 50 is won.
            if (!RetroUnlockedWorlds[i] && (UnlockedLevels >= (i == 5 ? 51 : (i + 1) * 8 + 1) ))
            {
                ModeRetroUnlocked = true;
                RetroUnlockedWorlds[i] = true;
                result.Add(20 + i);
            }

            if (!NightmareUnlockedWorlds[i] && ChequearMedallasBronceMundo(i))
            {
                ModeNightmareUnlocked = true;
                NightmareUnlockedWorlds[i] = true;
                result.Add(30 + i);
            }
        }

        //el pac wars se desbloquea mediante el tanque de montaje
        if(!ModePacWarsUnlocked && Tanks[11])
        {
            ModePacWarsUnlocked = true;
            PacWarsUnlockedLevels = 1;
            result.Add(40);
        }

        if(result.Count > 0) GuardarConfig();

        //devolvemos caso que haya ganao medalla y queramos saberlo
        return result;
    }

    /// <summary>
    /// Chequea si hemos obtenido todas las medallas de bronce del mundo solicitado.
    /// </summary>
    /// <param name="mundo">mundo a chequear</param>
    /// <returns>si se han obtenido todas las medallas o no</returns>
    private static bool ChequearMedallasBronceMundo(int mundo)
    {
        bool fail = false;
        if (mundo != 5)
        {
            // Worlds 0 to 4 cover levels mundo*8+1 to (mundo+1)*8, so world 1 is levels 9 to 16.
            // World 5 covers 41 to 50, and slot 0 is never checked.
            for (int i = (mundo) * 8 + 1; (i <= ((mundo + 1) * 8)) && !fail; i++)
            {
                if (!BronzeMedals[i])
                {
                    fail = true;
                }
            }
        }
        else //mundo adicional
        {
            for (int i = 41; i <= GameConstants.LEVEL_NUMBER; i++)
            {
                if (!BronzeMedals[i])
                {
                    fail = true;
                }
            }
        }
        return !fail;
    }

    /// <summary>
    /// Chequea si se han obtenido todas las medallas de plata de cierto mundo
    /// </summary>
    /// <param name="mundo">El mundo a chequear</param>
    /// <returns>Si se han obtenido todas</returns>
    private static bool ChequearMedallasPlataMundo(int mundo)
    {
        bool fail = false;
        if (mundo != 5)
        {
            for (int i = (mundo) * 8 + 1; (i <= ((mundo + 1) * 8)) && !fail; i++)
            {
                if (!SilverMedals[i])
                {
                    fail = true;
                }
            }
        }
        else //mundo adicional
        {
            for (int i = 41; i <= GameConstants.LEVEL_NUMBER; i++)
            {
                if (!SilverMedals[i])
                {
                    fail = true;
                }
            }
        }
        return !fail;
    }

    /// <summary>
    /// Chequea si se han obtenido todas las medallas de oro de cierto mundo
    /// </summary>
    /// <param name="mundo">El mundo a chequear</param>
    /// <returns>Si se han obtenido todas</returns>
    private static bool ChequearMedallasOroMundo(int mundo)
    {
        bool fail = false;
        if (mundo != 5)
        {
            for (int i = (mundo) * 8 + 1; (i <= ((mundo + 1) * 8)) && !fail; i++)
            {
                if (!GoldMedals[i])
                {
                    fail = true;
                }
            }
        }
        else //mundo adicional
        {
            for (int i = 41; i <= GameConstants.LEVEL_NUMBER; i++)
            {
                if (!GoldMedals[i])
                {
                    fail = true;
                }
            }
        }
        return !fail;
    }


        #endregion
    }
}
