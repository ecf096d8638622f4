/*
 * One PID step keeps a running integral and differentiates against the previous error, then
 * returns the weighted sum of the three terms. Because it holds state, each instance serves a
 * single loop.
 */
using UnityEngine;

public class PidController
{
	public float pFactor, iFactor, dFactor;
   
	float integral;
	float lastError;
   
	public PidController (float pFactor, float iFactor, float dFactor)
	{
		this.pFactor = pFactor;
		this.iFactor = iFactor;
		this.dFactor = dFactor;
	}
   
	public float Update (float currentError, float timeFrame)
	{
		integral += currentError * timeFrame;
		// lastError starts at 0, so the first derivative is currentError / timeFrame; a timeFrame
		// of zero yields infinity or NaN.
		float deriv = (currentError - lastError) / timeFrame;
		lastError = currentError;
        	return currentError * this.pFactor
                + integral * this.iFactor
                + deriv * this.dFactor;
	}
}
