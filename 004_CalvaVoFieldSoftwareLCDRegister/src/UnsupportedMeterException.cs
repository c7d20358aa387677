/*
 * Exception type that only passes a message to the base Exception.
 */
using System;

namespace CalvaVo.FieldSoftware.LCDRegister
{
    public class UnsupportedMeterException : Exception
    {
        public UnsupportedMeterException(string msg) : base(msg) { }
    }
}
