/*
 * Names three serializable camera modes: race view, driver view and fixed view.
 */
using System;

[Serializable]
public enum CameraTypes
{
    raceView,
    driverView,
    fixedView
}
