/*
 * Cycles the listed electricity sources on and off on a timer, muting the optional sound and
 * switching the optional rope with them. The timer starts at zero, so the first frame turns
 * everything on. With the defaults it stays on 5 seconds and off 3, repeating every 8.
 */
using UnityEngine;

public class ElectricSwitchBehaviour : MonoBehaviour
{
	public AudioSource SoundEffect;
	public Rope Rope;
    public ElectricityBehaviour[] ElectricitySources;
    public float IntervalOn = 5;
    public float IntervalOff = 3;

    private float currentTime = 0;
    private bool isOn = false;

	// Update is called once per frame
	void Update ()
    {
        currentTime -= Time.deltaTime;

        if (currentTime < 0)
        {
			if (isOn)
			{
				if (SoundEffect != null)
				{
					SoundEffect.mute = true;
				}

                foreach (var electricity in ElectricitySources)
				{
                	electricity.StopConducting();
				}

                // Leftover negative time is dropped, not carried into the next interval.
                currentTime = IntervalOff;
                isOn = false;

				if (Rope != null)
				{
					Rope.TurnOff();
				}

            }
			else
			{
				if (SoundEffect != null)
				{
					SoundEffect.mute = false;
				}

                foreach (var electricity in ElectricitySources)
				{
                	electricity.StartConducting();
				}

                currentTime = IntervalOn;
                isOn = true;

				if (Rope != null)
				{
					Rope.TurnOn();
				}
            }
        }
	}
}
