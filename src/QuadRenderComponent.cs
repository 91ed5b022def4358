/*
 * Game component that draws one quad as two indexed triangles covering the whole texture.
 * LoadContent builds the four vertices and six indices once. Render then only rewrites the X and Y
 * positions for the given corners and draws, using whatever effect state the caller has applied to
 * the device.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace platformer01
{
    public class QuadRenderComponent : DrawableGameComponent
    {
        VertexPositionTexture[] verts;
        short[] ib;
        public QuadRenderComponent(Game game)
            : base(game)
        {
        }

        protected override void LoadContent()
        {
            // Set up the vertices with texture coordinates, and an index buffer.
            verts = new VertexPositionTexture[4];
            verts[0] = new VertexPositionTexture(
                new Vector3(0, 0, 0),
                new Vector2(1, 1));
            verts[1] = new VertexPositionTexture(
                new Vector3(0, 0, 0),
                new Vector2(0, 1));
            verts[2] = new VertexPositionTexture(
                new Vector3(0, 0, 0),
                new Vector2(0, 0));
            verts[3] = new VertexPositionTexture(
                new Vector3(0, 0, 0),
                new Vector2(1, 0));
            // Triangles 0-1-2 and 2-3-0 share the 0-2 diagonal.
            ib = new short[] { 0, 1, 2, 2, 3, 0 };
            base.LoadContent();
        }

        protected override void UnloadContent()
        {
            base.UnloadContent();
        }

        /// <summary>
        /// v1 and v2 are opposite corners, and verts must already exist from LoadContent. Each
        /// vertex gets the corner that matches its fixed texture coordinate, so v1 samples (0,1)
        /// and v2 samples (1,0); e.g. v1 (-1,-1) and v2 (1,1) give a square spanning -1 to 1 on
        /// both axes.
        /// </summary>
        public void Render(Vector2 v1, Vector2 v2)
        {
            // Assign X and Y coordinates to basic primitive.
            verts[0].Position.X = v2.X;
            verts[0].Position.Y = v1.Y;

            verts[1].Position.X = v1.X;
            verts[1].Position.Y = v1.Y;

            verts[2].Position.X = v1.X;
            verts[2].Position.Y = v2.Y;

            verts[3].Position.X = v2.X;
            verts[3].Position.Y = v2.Y;

            // Draws 4 vertices from offset 0 and 2 triangles from the start of ib; Z stays 0 as
            // set in LoadContent.
            this.GraphicsDevice.DrawUserIndexedPrimitives<VertexPositionTexture>(PrimitiveType.TriangleList,
            verts, 0, 4, ib, 0, 2);
        }
    }
}
