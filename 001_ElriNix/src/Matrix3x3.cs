/*
 * Stores a 3x3 float matrix row by row, with the translation terms in the third row, and composes
 * two such matrices by ordinary row-times-column multiplication.
 */
using UnityEngine;

internal class Matrix3x3
{
    public float _a;
    public float _b;
    public float _u;
    public float _c;
    public float _d;
    public float _v;
    public float _tx;
    public float _ty;
    public float _w;

    /// <summary>
    /// Starts as the identity matrix: _a, _d and _w are one and every other entry is zero.
    /// </summary>
    public Matrix3x3()
    {
        this._a = 1.0f;
        this._b = 0.0f;
        this._u = 0.0f;
        this._c = 0.0f;
        this._d = 1.0f;
        this._v = 0.0f;
        this._tx = 0.0f;
        this._ty = 0.0f;
        this._w = 1.0f;
    }

    /// <summary>
    /// Writes e times t into this object. Each result field is written while e and t are still
    /// being read, so this must not be passed as e or t.
    /// </summary>
    public void mul(Matrix3x3 e, Matrix3x3 t)
    {
        this._a = e._a * t._a + e._b * t._c + e._u * t._tx;
        this._b = e._a * t._b + e._b * t._d + e._u * t._ty;
        this._u = e._a * t._u + e._b * t._v + e._u * t._w;
        this._c = e._c * t._a + e._d * t._c + e._v * t._tx;
        this._d = e._c * t._b + e._d * t._d + e._v * t._ty;
        this._v = e._c * t._u + e._d * t._v + e._v * t._w;
        this._tx = e._tx * t._a + e._ty * t._c + e._w * t._tx;
        this._ty = e._tx * t._b + e._ty * t._d + e._w * t._ty;
        this._w = e._tx * t._u + e._ty * t._v + e._w * t._w;
    }
}
