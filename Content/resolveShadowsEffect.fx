// The steps of ShadowmapResolver. Texture coordinates run 0..1 over a light area whose light lies
// at the centre (0.5, 0.5); distances are in the same units.

texture InputTexture;
sampler inputSampler = sampler_state
{
    Texture = <InputTexture>;
    MinFilter = Point; MagFilter = Point; MipFilter = Point;
    AddressU = Clamp; AddressV = Clamp;
};

texture ShadowMapTexture;
sampler shadowMapSampler = sampler_state
{
    Texture = <ShadowMapTexture>;
    MinFilter = Point; MagFilter = Point; MipFilter = Point;
    AddressU = Clamp; AddressV = Clamp;
};

float2 renderTargetSize;

struct VS_OUTPUT
{
    float4 Position : POSITION;
    float2 TexCoords : TEXCOORD0;
};

VS_OUTPUT FullScreenVS(float3 position : POSITION, float2 texCoords : TEXCOORD0)
{
    VS_OUTPUT output;
    // Half a pixel, so that texels and pixels line up.
    output.Position = float4(position.x - 1.0f / renderTargetSize.x, position.y + 1.0f / renderTargetSize.y, 0, 1);
    output.TexCoords = texCoords;
    return output;
}

// A caster keeps its distance from the light; any other pixel counts as the farthest.
float4 ComputeDistancesPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float4 color = tex2D(inputSampler, texCoord);
    float distance = color.a > 0.3f ? length(texCoord - 0.5f) : 1.0f;
    return float4(distance, 0, 0, 1);
}

// Squeezes each quarter toward the centre so that every ray from the light runs along a row:
// red holds the left and right rays, green the up and down ones.
float4 DistortPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float u0 = texCoord.x * 2 - 1;
    float v0 = (texCoord.y * 2 - 1) * abs(u0);
    float2 coords = float2(texCoord.x, (v0 + 1) / 2);
    float horizontal = tex2D(inputSampler, coords).r;
    float vertical = tex2D(inputSampler, coords.yx).r;
    return float4(horizontal, vertical, 0, 1);
}

// Lit where the pixel lies nearer to the light than the nearest caster on its ray.
float4 DrawShadowsPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float2 d = texCoord - 0.5f;
    float nearest;
    if (abs(d.x) >= abs(d.y))
    {
        nearest = tex2D(shadowMapSampler, float2(d.x < 0 ? 0.25f : 0.75f, (d.y / abs(d.x) + 1) / 2)).r;
    }
    else
    {
        nearest = tex2D(shadowMapSampler, float2(d.y < 0 ? 0.25f : 0.75f, (d.x / abs(d.y) + 1) / 2)).g;
    }
    float light = length(d) < nearest ? 1 : 0;
    return float4(light, light, light, 1);
}

float Blur(float2 texCoord, float2 step)
{
    float sum = tex2D(inputSampler, texCoord).r * 0.4f;
    sum += tex2D(inputSampler, texCoord + step).r * 0.2f;
    sum += tex2D(inputSampler, texCoord - step).r * 0.2f;
    sum += tex2D(inputSampler, texCoord + step * 2).r * 0.1f;
    sum += tex2D(inputSampler, texCoord - step * 2).r * 0.1f;
    return sum;
}

float4 BlurHorizontallyPS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float light = Blur(texCoord, float2(1.0f / renderTargetSize.x, 0));
    return float4(light, light, light, 1);
}

// The last step also fades the light out toward the edge of the area.
float4 BlurVerticallyAndFadePS(float2 texCoord : TEXCOORD0) : COLOR0
{
    float light = Blur(texCoord, float2(0, 1.0f / renderTargetSize.y));
    light *= saturate(1 - length(texCoord - 0.5f) * 2);
    return float4(light, light, light, 1);
}

technique ComputeDistances
{
    pass P0
    {
        VertexShader = compile vs_2_0 FullScreenVS();
        PixelShader = compile ps_2_0 ComputeDistancesPS();
    }
}

technique Distort
{
    pass P0
    {
        VertexShader = compile vs_2_0 FullScreenVS();
        PixelShader = compile ps_2_0 DistortPS();
    }
}

technique DrawShadows
{
    pass P0
    {
        VertexShader = compile vs_2_0 FullScreenVS();
        PixelShader = compile ps_2_0 DrawShadowsPS();
    }
}

technique BlurHorizontally
{
    pass P0
    {
        VertexShader = compile vs_2_0 FullScreenVS();
        PixelShader = compile ps_2_0 BlurHorizontallyPS();
    }
}

technique BlurVerticallyAndFade
{
    pass P0
    {
        VertexShader = compile vs_2_0 FullScreenVS();
        PixelShader = compile ps_2_0 BlurVerticallyAndFadePS();
    }
}
