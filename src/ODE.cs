/*
 * Abstract system of NumOfEquations first-order equations: one independent variable, a dependent
 * array sized at construction, and a subclass-supplied right-hand side.
 */
using UnityEngine;

public abstract class ODE
{
    public int NumOfEquations { get; set; }
    public float[] Dependents { get; set; }
    public float Independent { get; set; }
    
    public ODE(int numOfEquations)
    {
        NumOfEquations = numOfEquations;
        Dependents = new float[numOfEquations];
    }

    public abstract float[] GetRightHandSide(float independent, float[] dependents, float[] deltaDependents, float deltaIndependent, float scale);
}
