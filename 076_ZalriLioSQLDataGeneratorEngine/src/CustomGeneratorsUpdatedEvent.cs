/*
 * Handler signature, taking a sender and EventArgs, for custom generator updates.
 */
using System;

namespace ZalriLio.SQLDataGenerator.Engine
{
    public delegate void CustomGeneratorsUpdatedEvent(object sender, EventArgs eventArgs);
}
