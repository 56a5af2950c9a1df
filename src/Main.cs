/*
 * Adds keyboard-toggled turn indicators to the player's vehicle. Key releases are matched against
 * two configurable keys and routed to a left or right toggle, which switches the native indicator
 * light and starts or stops a sound file. Both toggles share the on/off flags and one set of audio
 * objects, so switching one side on first turns the other side off and stops its sound. Settings
 * are read from an ini file once in the constructor, and the first tick shows a one-time
 * notification.
 */
using GTA;
using GTA.Native;
using GTA.Math;
using System;
using System.Windows.Forms;
using NAudio;
using NAudio.Wave;


namespace SolvaNia
{
    public class Main : Script
    {
        /// <summary>
        /// Subscribes the event handlers and reads the ini; missing entries fall back to NumPad4,
        /// NumPad6 and volume 2.
        /// </summary>
        public Main()
        {
            Tick += onTick;
            KeyUp += onKeyUp;
            KeyDown += onKeyDown;

            config = ScriptSettings.Load("scripts\\Mileria Indicating System.ini");
            LevyBlinkrButton = config.GetValue<Keys>("Controlls", "Left Indicator", Keys.NumPad4);
            PravyBlinkrButton = config.GetValue<Keys>("Controlls", "Right Indicator", Keys.NumPad6);
            volume = config.GetValue<int>("General", "Volume", 2);
        }

        private Keys LevyBlinkrButton;
        private Keys PravyBlinkrButton;
        private ScriptSettings config;
        /// <summary>
        /// Reader, channel and output for the indicator sound that is currently playing. Both sides
        /// share them, so only one sound plays at a time. They stay null until the first switch-on,
        /// which is why stopping uses null-conditional calls.
        /// </summary>
        private WaveFileReader wavereaderDown;
        private WaveChannel32 wavechanDown;
        private DirectSoundOut DSODown;

        private bool firstTime = true;
        /// <summary>
        /// At most one of these is true, because each toggle clears the other flag before setting
        /// its own.
        /// </summary>
        private bool IndicatorRightON = false;
        private bool IndicatorLeftON = false;

        string ModName = "Mileria's Indicating System";
        string Developer = "Mileria";
        string Version = "1.1b";
        /// <summary>
        /// Assigned to the channel's float Volume, so only whole numbers can be configured; the
        /// value is read once at startup.
        /// </summary>
        int volume = 2; 

        void onTick(object sender, EventArgs e)
        {
            // The flag is cleared right after, so the notification appears on the first tick only.
            if (firstTime == true)
            {
                // Infobox
                GTA.UI.Notify(ModName + " " + Version + " by " + Developer);
                firstTime = false;
            }
            
        }
            void onKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Reacting on release means holding a key does not toggle repeatedly. If both keys were
        /// set to the same key, one release would run both toggles: left goes on, then the right
        /// toggle turns left off and right on.
        /// </summary>
        void onKeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == LevyBlinkrButton)
            {
                SetIndicatorLeft();
            }
            if (e.KeyCode == PravyBlinkrButton)
            {
                SetIndicatorRight();
            }
        }
        private void SetIndicatorLeft()
        {
            // Check PED
            Ped player = Function.Call<Ped>(Hash.GET_PLAYER_PED, Game.Player);
            // Outside a vehicle the press is ignored and both flags keep their values.
            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, player, false))  // If user is not in vehicle, return;
            {
                Vehicle playerveh = Function.Call<Vehicle>(Hash.GET_VEHICLE_PED_IS_IN, player, true); // Save vehicle the PED is in to variable
                // A second press on the same side turns the light off and stops the sound, so the
                // key acts as a toggle. Index 1 is used for the left lamp and 0 for the right in
                // both methods.
                if ( IndicatorLeftON == true)
                {
                    Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, playerveh, 1, false);
                    IndicatorLeftON = false;

                    DSODown?.Stop();
                    DSODown?.Dispose();
                    wavechanDown?.Dispose();
                }
                else
                {
                    // Switching straight from right to left turns the right lamp off and releases
                    // its sound before the new one is created.
                    if ( IndicatorRightON == true)
                    {
                        Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, playerveh, 0, false);
                        IndicatorRightON = false;

                        DSODown?.Stop();
                        DSODown?.Dispose();
                        wavechanDown?.Dispose();
                    }
                    IndicatorLeftON = true;
                    Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, playerveh, 1, true);
                    // A fresh reader, channel and output are built on each switch-on, because the
                    // previous output was disposed. The path is relative to the process's current
                    // directory.
                    wavereaderDown = new WaveFileReader("scripts\\Mileria's Indicating System\\indicators.wav");
                    wavechanDown = new WaveChannel32(wavereaderDown);
                    wavechanDown.Volume = volume;
                    DSODown = new DirectSoundOut();
                    DSODown.Init(wavechanDown);
                    DSODown.Play();
                }
            }
        }

        /// <summary>
        /// Mirrors the left toggle with the sides swapped: it uses index 0 and clears the left flag
        /// when switching over.
        /// </summary>
        private void SetIndicatorRight()
        {
            // Check PED
            Ped player = Function.Call<Ped>(Hash.GET_PLAYER_PED, Game.Player);
            if (Function.Call<bool>(Hash.IS_PED_IN_ANY_VEHICLE, player, false))  // If user is not in vehicle, return;
            {
                Vehicle playerveh = Function.Call<Vehicle>(Hash.GET_VEHICLE_PED_IS_IN, player, true); // Save vehicle the PED is in to variable
                if (IndicatorRightON == true)
                {
                    Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, playerveh, 0, false);
                    IndicatorRightON = false;

                    DSODown?.Stop();
                    DSODown?.Dispose();
                    wavechanDown?.Dispose();
                }
                else
                {
                    if (IndicatorLeftON == true)
                    {
                        Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, playerveh, 1, false);
                        IndicatorLeftON = false;

                        DSODown?.Stop();
                        DSODown?.Dispose();
                        wavechanDown?.Dispose();
                    }
                    IndicatorRightON = true;
                    Function.Call(Hash.SET_VEHICLE_INDICATOR_LIGHTS, playerveh, 0, true);
                    wavereaderDown = new WaveFileReader("scripts\\Mileria's Indicating System\\indicators.wav");
                    wavechanDown = new WaveChannel32(wavereaderDown);
                    wavechanDown.Volume = volume;
                    DSODown = new DirectSoundOut();
                    DSODown.Init(wavechanDown);
                    DSODown.Play();

                }
            }
        }

    }
}
