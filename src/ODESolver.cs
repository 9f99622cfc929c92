/*
 * Advances an ODE by one fourth-order Runge-Kutta step, changing its Independent and Dependents in
 * place.
 */
using UnityEngine;

public class ODESolver
{
    public ODESolver()
    {

    }

    public static void RungeKutta4(ODE ode, float deltaIndependent)
    {
        float[] acceleration1 = new float[ode.NumOfEquations];
        float[] acceleration2 = new float[ode.NumOfEquations];
        float[] acceleration3 = new float[ode.NumOfEquations];
        float[] acceleration4 = new float[ode.NumOfEquations];

        // With scale 0 the fourth argument contributes nothing, so passing Dependents evaluates
        // the slope at the current state.
        acceleration1 = ode.GetRightHandSide(ode.Independent, ode.Dependents, ode.Dependents, deltaIndependent, 0);

        acceleration2 = ode.GetRightHandSide(ode.Independent + 0.5f * deltaIndependent, ode.Dependents, acceleration1, deltaIndependent, 0.5f);

        acceleration3 = ode.GetRightHandSide(ode.Independent + 0.5f * deltaIndependent, ode.Dependents, acceleration2, deltaIndependent, 0.5f);

        acceleration4 = ode.GetRightHandSide(ode.Independent + deltaIndependent, ode.Dependents, acceleration3, deltaIndependent, 1.0f);

        ode.Independent += deltaIndependent;

        for (int i = 0; i < ode.NumOfEquations; ++i)
        {
            // No factor of deltaIndependent is applied here, so each returned array must already
            // be the increment over the whole step.
            ode.Dependents[i] += (acceleration1[i] + 2f * acceleration2[i] + 2f * acceleration3[i] + acceleration4[i]) / 6f;
        }
    }
}
