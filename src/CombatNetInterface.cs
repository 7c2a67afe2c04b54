/*
 * Contract for sending an attack to a server and handling one received as byte-keyed parameters.
 */
using System.Collections.Generic;
public interface CombatNetInterface
{
    void SendAttackToServer();    
    void RecvAttackFromServer(Dictionary<byte, object> parameters);
}
