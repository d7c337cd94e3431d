/*
 * Internal class with a private static flag, a static Initialize method and a public constructor,
 * both with empty bodies.
 */
namespace EDBConverter.Internal
{
    internal class RuntimeGuard
    {
        private static bool isInitialized;
        internal static void Initialize() {}
        public RuntimeGuard() {}
    }
}
