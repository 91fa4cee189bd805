/*
 * Defines DALException, an ApplicationException with default and message constructors.
 */
using System;
namespace DanaToAmoozyar2DAL
{public class DALException : ApplicationException
    {public DALException() {}
     public DALException(string message) : base(message) {}}}
