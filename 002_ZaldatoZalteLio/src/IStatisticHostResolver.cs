/*
 * Declares one internal contract that maps a given Uri to another Uri.
 */
using System;

namespace Zaldato.ZalteLio
{
    internal interface IStatisticHostResolver
    {
        Uri ResolveUri(Uri originalUri);
    }
}
