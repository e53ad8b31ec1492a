/*
 * A track image that keeps the base class's renderer-tint behaviour unchanged.
 */
using UnityEngine;

public class RenderedTrackImageSimple : RenderedTrackImageBase
{
}
