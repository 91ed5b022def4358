/*
 * Lists shadow map sizes. Each value is the power of two of the size: 2^6 = 128, up to 2^10 =
 * 2048.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Storage;
using Microsoft.Xna.Framework.Audio;

namespace platformer01
{
	enum ShadowmapSize
	{
		Size128 =	6,
		Size256 =	7,
		Size512 =	8,
		Size1024 =	9,
		Size2048 =	10,
	}
}
