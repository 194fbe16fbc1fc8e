<?xml version="1.0" encoding="utf-8"?>
<!-- Stand-in for Silverlight's markup compiler: a field for each x:Name and InitializeComponent. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:x="http://schemas.microsoft.com/winfx/2006/xaml">
  <xsl:output method="text" />
  <xsl:param name="uri" />
  <xsl:template match="/*">
    <xsl:value-of select="concat('using System.Windows.Controls;&#10;namespace ', substring-before(@x:Class, '.'),
      ' {&#10;partial class ', substring-after(@x:Class, '.'), ' {&#10;')" />
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat('internal ', local-name(), ' ', @x:Name, ';&#10;')" />
    </xsl:for-each>
    <xsl:value-of select="concat('public void InitializeComponent() {&#10;System.Windows.Application.LoadComponent(this, new System.Uri(&quot;',
      $uri, '&quot;, System.UriKind.Relative));&#10;')" />
    <xsl:for-each select="//*[@x:Name]">
      <xsl:value-of select="concat(@x:Name, ' = (', local-name(), ')FindName(&quot;', @x:Name, '&quot;);&#10;')" />
    </xsl:for-each>
    <xsl:text>}&#10;}&#10;}&#10;</xsl:text>
  </xsl:template>
</xsl:stylesheet>
