// One halving step of ShadowmapResolver's reduction: each pixel keeps the nearer of the two
// distances that it covers in the source, for both the horizontal (red) and vertical (green) rays.

texture SourceTexture;
sampler sourceSampler = sampler_state
{
    Texture = <SourceTexture>;
    MinFilter = Point; MagFilter = Point; MipFilter = Point;
    AddressU = Clamp; AddressV = Clamp;
};

// The size of one source texel, 1 / width and 1 / height.
float2 TextureDimensions;

struct VS_OUTPUT
{
    float4 Position : POSITION;
    float2 TexCoords : TEXCOORD0;
};

VS_OUTPUT FullScreenVS(float3 position : POSITION, float2 texCoords : TEXCOORD0)
{
    VS_OUTPUT output;
    output.Position = float4(position, 1);
    output.TexCoords = texCoords;
    return output;
}

float4 HorizontalReductionPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float2 left = tex2D(sourceSampler, texCoord - float2(TextureDimensions.x * 0.5f, 0)).rg;
    float2 right = tex2D(sourceSampler, texCoord + float2(TextureDimensions.x * 0.5f, 0)).rg;
    return float4(min(left, right), 0, 1);
}

technique HorizontalReduction
{
    pass P0
    {
        VertexShader = compile vs_2_0 FullScreenVS();
        PixelShader = compile ps_2_0 HorizontalReductionPS();
    }
}
