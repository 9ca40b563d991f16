/*
 * Package whose Load receives a service provider, paired with Unload.
 */
using System;

namespace Reflector
{
    public interface IPackage
    {
        void Load(IServiceProvider serviceProvider);
        void Unload();
    }
}
