/*
 * Callback helpers: NoOp ignores its argument, and Throw throws the exception it is given.
 */
using System;

namespace ZalriLio.Reflector.Addin.Engine {
    public class HelpfulFunctions {
        public static void NoOp<T>(T ex) {
        }

        public static void Throw(Exception obj) {
            throw obj;
        }
    }
}
