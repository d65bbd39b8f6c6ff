/*
 * Cues or kills a named CathedralLightManager light group once, on the first Run call. A cue fades
 * over fadeTime seconds, which is passed to CueGroupByName. The step doesn't wait for the lights.
 */
using UnityEngine;
using System;
using AC;

namespace AC
{
    [System.Serializable]
    public class SYSAZACathedralSceneManager : Action
    {	
        public int constantID = 0;

        public enum MessageToSend
        {
            CueGroupByName,
            KillGroupByName
        };
        public MessageToSend messageToSend;

        /// <summary>
        /// The same name is passed to both calls; the kill path uses KillCueByName and takes no
        /// fade time.
        /// </summary>
        public string groupName;

        public int parameterID = -1;
				public float fadeTime = 1.0f;

        public SYSAZACathedralSceneManager()
        {
            this.isDisplayed = true;
            title = "SYSAZA: CathedralSceneManager";

        }

        public override float Run()
        {
            if (!isRunning)
            {
                switch (messageToSend)
                {
                    case MessageToSend.CueGroupByName:
						CathedralLightManager.instance.CueGroupByName(groupName, fadeTime);
                        break;
                    case MessageToSend.KillGroupByName:
						CathedralLightManager.instance.KillCueByName(groupName);
                        break;

                }
            }

            // Nothing in this class sets isRunning, so this step finishes on its first call.
            if (isRunning)
            {
                return (defaultPauseTime);
            }
            return 0f;
        }
    }
}
