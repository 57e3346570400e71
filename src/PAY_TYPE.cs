/*
 * Payment type enumeration, holding only NONE with the value -1.
 */
using UnityEngine;

public enum PAY_TYPE
{
    NONE=-1,
}
