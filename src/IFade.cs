/*
 * Declares a single float Range that implementers must let callers both read and set.
 */
using System;

public interface IFade
{
    float Range { get; set; }

}
