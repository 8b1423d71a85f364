/*
 * Pools Packet objects. Spawn hands out the free packet with the least spare capacity that still
 * fits, or allocates a new one. Packets larger than UNPOOLABLE_SIZE bypass the pool. Despawn
 * resets a packet and moves it from the used list to the free list, while oversized packets are
 * closed and dropped. List changes run under one lock, but the count and size properties read the
 * lists without taking it.
 */
using System.Collections.Generic;

namespace Melvezo
{
public class PacketPool
{
    /// <summary>
    /// A default of 0 means the pool preallocates nothing.
    /// </summary>
    private const int DEFAULT_CAPACITY = 0;
    private const int DEFAULT_PACKET_CAPACITY = 128;
    /// <summary>
    /// Requests above this many bytes bypass the pool: they are allocated fresh and closed on
    /// Despawn.
    /// </summary>
    private const int UNPOOLABLE_SIZE = 8192; // 8k get no performance benefit hardly.
    private object lockObj = new object();
    private List<Packet> freePackets = new List<Packet>();
    /// <summary>
    /// Holds every packet currently handed out, so Despawn can reject packets that did not come
    /// from this pool.
    /// </summary>
    private List<Packet> usedPackets = new List<Packet>();

    public PacketPool(int defaultCapacity = DEFAULT_CAPACITY)
    {
        Reserve(defaultCapacity);
    }

    public int TotalCount => FreeCount + UsedCount;
    public int FreeCount => freePackets.Count;
    public int UsedCount => usedPackets.Count;
    /// <summary>
    /// Sums capacities rather than written lengths.
    /// </summary>
    public long FreeByteSize
    {
        get
        {
            long sum = 0;
            for (int i = 0; i < freePackets.Count; ++i)
                sum += freePackets[i].Capacity;
            return sum;
        }
    }
    public long UsedByteSize
    {
        get
        {
            long sum = 0;
            for (int i = 0; i < usedPackets.Count; ++i)
                sum += usedPackets[i].Capacity;
            return sum;
        }
    }

    public Packet Spawn(int capacity = DEFAULT_PACKET_CAPACITY)
    {
        // Oversized packets are not added to usedPackets.
        if (capacity > UNPOOLABLE_SIZE)
            return new Packet(capacity);

        lock (lockObj)
        {
            // For example, a request for 200 with free capacities of 128, 256 and 512 skips 128,
            // finds 56 spare in 256 and 312 in 512, and takes the 256 packet.
            var packet = FetchPacket(capacity);

            // if we can't find available packet, create new packet
            if (packet == null)
                packet = new Packet(capacity);

            usedPackets.Add(packet);
            return packet;
        }
    }

    public void Despawn(Packet packet)
    {
        // A pooled packet whose stream grew past the limit through writes is also dropped here
        // rather than kept.
        if (packet.Capacity > UNPOOLABLE_SIZE)
        {
            lock (lockObj)
                usedPackets.Remove(packet);
            packet.Close();
            return;
        }

        lock (lockObj)
        {
            // scan packet and move from used to free
            if (!usedPackets.Remove(packet))
            {
                UnityEngine.Debug.LogError($"PacketPool.Despawn(): The packet is not from this pool");
                return;
            }

            packet.Reset();
            freePackets.Add(packet);
        }
    }

    /// <summary>
    /// Handles the whole batch under a single lock. The input list is cleared at the end, even when
    /// some packets were skipped.
    /// </summary>
    public void Despawn(List<Packet> packets)
    {
        lock (lockObj)
        {
            for (int i = 0; i < packets.Count; ++i)
            {
                var packet = packets[i];
                if (packet.Capacity > UNPOOLABLE_SIZE)
                {
                    usedPackets.Remove(packet);
                    packet.Close();
                    continue;
                }

                // scan packet and move from used to free
                if (!usedPackets.Remove(packet))
                {
                    UnityEngine.Debug.LogError($"PacketPool.Despawn(): The packet is not from this pool");
                    continue;
                }

                packet.Reset();
                freePackets.Add(packet);
            }
        }

        packets.Clear();
    }

    public void Clear()
    {
        lock (lockObj)
        {
            // Drops the references without closing the packets. A packet still out when this runs
            // is reported as foreign if it is despawned later.
            freePackets.Clear();
            usedPackets.Clear();
        }
    }

    // helpers
    private void Reserve(int count)
    {
        lock (lockObj)
        {
            // Only tops the free list up to count and never removes packets.
            if (freePackets.Count >= count)
                return;

            var remainCount = (count - freePackets.Count);
            for (int i = 0; i < remainCount; ++i)
                freePackets.Add(new Packet(DEFAULT_PACKET_CAPACITY));
        }
    }

    private Packet FindMinimumPacket()
    {
        // Returns the free packet with the smallest capacity, or null when the free list is empty.
        Packet min = null;
        long capacity = long.MaxValue;
        foreach (var p in freePackets)
        {
            if (p.Capacity < capacity)
            {
                capacity = p.Capacity;
                min = p;
            }
        }
        return min;
    }

    private Packet FetchPacket(int requiredCapacity)
    {
        int index = -1;

        // try to find best matching one from free container
        long minBlank = long.MaxValue;
        // Best fit: among free packets large enough, keeps the index with the least spare
        // capacity. On ties the first one found wins.
        for (int i = 0; i < freePackets.Count; ++i)
        {
            var each = freePackets[i];
            if (requiredCapacity <= each.Capacity)
            {
                var blank = each.Capacity - requiredCapacity;
                if (blank < minBlank)
                {
                    minBlank = blank;
                    index = i;
                }
            }
        }

        if (index != -1)
        {
            var result = freePackets[index];
            freePackets.SwitchingRemoveAt(index);
            return result;
        }
        // Returns null when no free packet is large enough, and Spawn then allocates a new one.
        return null;
    }
}
}
