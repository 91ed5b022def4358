/*
 * Keeps a 2D view's position, zoom and rotation and turns them into one transform matrix. The
 * transform field is only recomputed when updateMatrix is called, so call it after any change and
 * before reading transform.
 */
using Microsoft.Xna.Framework;

namespace platformer01
{
     public class Camera
    {
         public float zoom;
         public Matrix transform;
         public Vector2 pos;
         public float rotation;

       

        public Camera()
        {
            this.zoom = 1.0f;
            this.rotation = MathHelper.ToRadians(0);
            this.pos = Vector2.Zero;
        }

        public float Zoom
        {
            get { return this.zoom; }
            set
            {
                this.zoom = value;
                // Clamps through the property only, so zoom stays at 0.1 or above; writing the
                // public zoom field skips this.
                if (this.zoom < 0.1f) this.zoom = 0.1f;
            }
        }

        public float Rotation
        {
            get { return this.rotation; }
            set { this.rotation = value; }
        }

        public void Move(Vector2 amount)
        {
            pos += amount;
        }

        public Vector2 Pos
        {
            get { return pos; }
            set { pos = value; }
        }

        public void updateMatrix()
        {
            // Translates by the negated position, then scales, then rotates; e.g. pos (100,50)
            // with zoom 2 maps world point (110,50) to (20,0).
            this.transform = Matrix.CreateTranslation(new Vector3(-this.pos.X, -this.pos.Y, 0)) *
                         Matrix.CreateScale(new Vector3(this.Zoom,this.Zoom, 0)) *
                 Matrix.CreateRotationZ(this.rotation);
    }
    }
}
