namespace EDBConverter.Internal
{
    internal class RuntimeGuard
    {
        private static bool isInitialized;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] internal static void Initialize() {}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public RuntimeGuard() {}
    }
}
