/*
 * Central set of static game and UI events, each created by reflection in the static constructor
 * so subscribers never meet a null field.
 */
using Data;
using TordaTra;
using UnityEngine;
using Event = TordaTra.Event;

namespace Zenvolio.Framework.Events
{
    public class Events
    {
        public static Event OnJump;
        public static Event OnStartCutscene;
        public static Event OnEndCutscene;
        public static Event OnFinished;
        public static Event OnWin;
        public static Event<WinData> OnWinDataShow;
        public static Event OnBoomStart;
        public static Event OnDie;
        public static Event OnLose;
        public static Event<Transform> OnRespawn;
        public static Event<Transform> OnTrowPlayer;
        public static Event<float, float> OnStartBigJump;
        public static Event<int> OnCheckpointTrigger;
        public static Event<float> OnSensChange;
        public static Event<float> OnVolumeMusicChange;
        public static Event<float> OnVolumeSFXChange;
        public static Event<int> OnChangeLivesCount;
        
        public static Event<float> OnUpdateTime;
        public static Event<float> OnUpdateShift;
        
        //UI
        
        public static Event OnEscDown;
        public static Event OnRestartClick;
        public static Event OnExitClick;
        public static Event OnSkipCutscene;
        
        
        public static Event OnStartPlay;

        static Events ()
        {
            // GetFields with no flags returns only public fields, so a new event must be public to
            // get an instance. Each matching field gets an object built through its string
            // constructor with the field name. For example, OnWinDataShow becomes new
            // Event<WinData>("OnWinDataShow"), and that name appears in duplicate-subscription
            // logs.
            var fields = typeof(Events).GetFields();
            foreach (var field in fields)
            {
                if(!field.FieldType.IsSubclassOf(typeof(IEvent))) continue;
                
                field.SetValue(null, System.Activator.CreateInstance(field.FieldType, field.Name));
            }
        }
    }
}
